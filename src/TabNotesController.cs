/*
 * Drives a notes screen with two panels: a list of memo rows and a single-note view. The list is
 * rebuilt from DataManager into listTabMemoModels and one instantiated row per model under
 * tfContent, and row order is kept equal to list order. Tapping a row stores it in
 * selectedTabMemoItemRow and slides the note view in with LeanTween, while the header fades out
 * and back in with a new title. In edit mode a gripped row follows the finger with the layout
 * group turned off, the other rows tween into their new slots, and a coroutine auto-scrolls near
 * the viewport edges. Done writes sibling indexes back and saves them. Show only records its flag
 * until Start has run, and Start then applies it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;

/// <summary>
/// タブメモ一覧制御
/// </summary>
public class TabNotesController : MonoBehaviour
{
    /// <summary>
    /// Each instance must carry a TabMemoItemRow component, because GetListAndSetContent and
    /// InsertNewRow fetch it straight after Instantiate.
    /// </summary>
    [SerializeField] private GameObject prefabTabMemoRow;
    [SerializeField] private RectTransform rectBase;
    [SerializeField] private Transform tfContent;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform rectScrollViewPort;

    /// <summary>
    /// Overlay faded over the list during the slide transitions; Start deactivates it and each
    /// fade's completion deactivates it again.
    /// </summary>
    [SerializeField] private CanvasGroup canvGpOverForSlideMove;
    [SerializeField] private RectTransform rectList;
    [SerializeField] private CanvasGroup canvGpList;
    [SerializeField] private RectTransform rectDisplay;
    [SerializeField] private CanvasGroup canvGpDisplay;

    [SerializeField] private CanvasGroup canvGpHeader;
    [SerializeField] private GameObject objBack;
    [SerializeField] private GameObject objEdit;
    [SerializeField] private GameObject objDone;
    [SerializeField] private Text textTitle;
    [SerializeField] private Button btnAdd;

    [SerializeField] private Button btnTextEdit;
    [SerializeField] private Button btnPrevArrow;
    [SerializeField] private Button btnNextArrow;
    [SerializeField] private Button btnTrashBox;
    [SerializeField] private Button btnShare;

    [SerializeField] private Text textContent;
    [SerializeField] private Text textDateTime;
    [SerializeField] private InputField inputContentHidden;

    /// <summary>
    /// Order matches the sibling order of the rows under tfContent. OnClickAdd inserts at index 0
    /// and puts the new row first to keep them aligned, and the prev/next arrows walk this list.
    /// </summary>
    private List<TabMemoModel> listTabMemoModels = new List<TabMemoModel>();
    private bool isStarted;

    /// <summary>
    /// Set at the start of a transition rather than at its end, so SetTitleText called halfway
    /// through a header fade already picks the new title.
    /// </summary>
    private bool isDisplayShown;
    private bool isActiveNow;
    /// <summary>
    /// Set by OnClickAdd so that the hidden input field is activated once the display animation
    /// ends. The animation completion clears it, and so does a row click.
    /// </summary>
    private bool isNewNotes;

    private RectTransform rectContent;
    private Image imgNotesDisplayBG;
    /// <summary>
    /// Id of the list's sideways tween from MoveSlideNotesListLeft, cancelled when the display
    /// slide completes.
    /// </summary>
    private int animeIDForBGImage;

    /// <summary>
    /// Ids of the row tweens started while a row is gripped, all cancelled together when the grip
    /// ends.
    /// </summary>
    private HashSet<int> hashIDForItemMoveAnime = new HashSet<int>();

    private TabMemoItemRow selectedTabMemoItemRow;

    private bool isEditMode;
    private bool isGripMode;
    /// <summary>
    /// At most one row is in delete-confirm state at a time, because SetDelConfirmModeRow ends the
    /// previous one before storing the new row.
    /// </summary>
    private BaseItemRow targetDelConfirmRow;

    /// <summary>
    /// Armed by OnPotentialDragInScrollView. Clearing it through SetOffFlagEndDelConfirm before
    /// waitTimeEndDelConfirm elapses cancels the pending reset.
    /// </summary>
    private bool flagEndDelConfirmDelay;

    private const float waitTimeEndDelConfirm = 0.3f;
    private const float animeTimeMoveItem = 0.3f;
    private const float scrollSpeedRGrip = 0.1f;
    /// <summary>
    /// Height of the bands, in viewport local units, at the top and bottom of the viewport where a
    /// gripped row triggers auto-scroll.
    /// </summary>
    private float hScrollJudgeTopViewPort = 80f;
    private float hScrollJudgeBotViewPort = 80f;

    private RectTransform rectDragItem;
    private float yPosTmp;
    /// <summary>
    /// Height of the gripped row, also used as the slot height for every row when computing drop
    /// positions.
    /// </summary>
    private float ySizeTmp;
    /// <summary>
    /// First slot's edge: the first row's anchored y plus half the gripped row's height. For
    /// example, a first row at -50 with height 100 gives 0.
    /// </summary>
    private float y0IdxPos;

    /// <summary>
    /// Slot the gripped row currently occupies; it starts at the sibling index passed to
    /// SetGripMode.
    /// </summary>
    private int prevTargetIndex;

    /// <summary>
    /// Largest content anchored y that auto-scroll may reach, which is content height minus
    /// viewport height.
    /// </summary>
    private float downlimit;
    /// <summary>
    /// Per-frame content y delta written by CheckScroll and applied by ScrollInGripMode; 0 means no
    /// scrolling.
    /// </summary>
    private float scrollDirectionAndVolume = 0f;
    private Coroutine coroutineScrollInGripMode;

    private bool isListEdited;

    private void Start()
    {
        Debug.Log("TabNotesController Start()");
        // Show calls made before this point only store isActiveNow; the ShowContentJudge call
        // below applies it.
        isStarted = true;
        rectContent = tfContent.GetComponent<RectTransform>();
        imgNotesDisplayBG = rectDisplay.GetComponent<Image>();
        SafeAreaLayoutGroup safeAreaLayoutGroup = tfContent.GetComponent<SafeAreaLayoutGroup>();
        // The content keeps no SafeAreaLayoutGroup, so only the VerticalLayoutGroup positions the
        // rows.
        if (safeAreaLayoutGroup != null) Destroy(safeAreaLayoutGroup);
        canvGpOverForSlideMove.gameObject.SetActive(false);
        ShowContentJudge();
    }

    public void OnClickScrollTop() //ページ上部タイトルバータップ時
    {
        Debug.Log("OnClickScrollTop");
        var targetScrollRect = scrollRect;
        // Tweens to (1,1); in a ScrollRect a vertical normalized position of 1 is the top, over
        // 0.2 seconds.
        LeanTween.value(this.gameObject, targetScrollRect.normalizedPosition, Vector2.one, 0.2f)
        .setOnUpdate((Vector2 val) =>
        {
            targetScrollRect.normalizedPosition = val;
        });
    }

    public void Show(bool isActiveNow) //呼出しメインメソッド
    {
        Debug.Log("TabNotesController Show () ---------------------------------------");
        this.isActiveNow = isActiveNow;
        // Before Start the references Start fills (rectContent, imgNotesDisplayBG) are still
        // unset, so the view is resolved later.
        if (isStarted) ShowContentJudge();
    }

    /// <summary>
    /// There are four cases. Active with the note view showing slides back to the list. Inactive
    /// with the list showing rebuilds it without animation. Active with the list, or inactive with
    /// the note view, changes nothing.
    /// </summary>
    private void ShowContentJudge()
    {
        Debug.Log($"ShowContentJudge isActiveNow:{isActiveNow} isDisplayShown:{isDisplayShown}");
        if (isActiveNow)
        {
            if (isDisplayShown)
            {
                //一覧
                ShowNotesList(true);
            }
        }
        else
        {
            if (!isDisplayShown)
            {
                //一覧set
                ShowNotesList(false);
            }
        }
    }

    private void ShowNotesList(bool isAnimation)
    {
        // Resets the view and edit flags before the rebuild, so an unsaved reorder or an open edit
        // mode is dropped whenever the list is shown again.
        isDisplayShown = false;
        isListEdited = false;
        isEditMode = false;
        btnAdd.interactable = true;

        // The rows are rebuilt from the database before any animation, so the list is already
        // filled when it slides in.
        GetListAndSetContent();

        if (isAnimation)
        {
            MoveSlideNotesListRight();
        }
        else
        {
            // Snaps to the same end state that the animated path reaches through its tween
            // callbacks.
            rectDisplay.gameObject.SetActive(false);
            rectList.gameObject.SetActive(true);

            objBack.SetActive(false);
            objEdit.SetActive(true);
            textTitle.gameObject.SetActive(true);
            objDone.SetActive(false);

            canvGpHeader.alpha = 1f;
            canvGpHeader.blocksRaycasts = true;

            SetTitleText();
        }
    }

    private void GetListAndSetContent()
    {
        // Destroy takes effect at the end of the frame, so the old rows stay under tfContent until
        // then, alongside the new ones.
        ClearList();
        listTabMemoModels = DataManager.Instance.SelectTabMemos();

        foreach (var eachModel in listTabMemoModels)
        {
            GameObject goTabMemoRow = Instantiate(prefabTabMemoRow, tfContent);
            TabMemoItemRow row = goTabMemoRow.GetComponent<TabMemoItemRow>();
            // Each row's GameObject is named with its memo ID as a string.
            goTabMemoRow.name = eachModel.iTabMemoID.ToString();
            row.SetValues(eachModel, CallbackOnClickTabMemoItem);
        }
    }

    private void ClearList()
    {
        foreach (Transform eachTf in tfContent)
        {
            Destroy(eachTf.gameObject);
        }
    }

    private TabMemoItemRow InsertNewRow(TabMemoModel mdl)
    {
        GameObject goTabMemoRow = Instantiate(prefabTabMemoRow, tfContent);
        // First sibling, matching the Insert(0, ...) into listTabMemoModels made by OnClickAdd.
        goTabMemoRow.transform.SetAsFirstSibling();
        TabMemoItemRow row = goTabMemoRow.GetComponent<TabMemoItemRow>();
        goTabMemoRow.name = mdl.iTabMemoID.ToString();
        row.SetValues(mdl, CallbackOnClickTabMemoItem);
        return row;
    }

    private void SetDisplayContent()
    {
        // The hidden input is cleared here and refilled from the shown text only when
        // OnClickTextEdit starts an edit.
        inputContentHidden.text = string.Empty;
        textContent.text = selectedTabMemoItemRow.tabMemoMdl.sTabMemoContents;
        string dateStr = DataManager.Instance.GetDateShortFormat(selectedTabMemoItemRow.tabMemoMdl.iModifyDate, false);
        // Integer division drops the last two decimal digits of the stored time, so 143025 becomes
        // 1430 before formatting.
        string timeStr = DataManager.Instance.GetTimeString(selectedTabMemoItemRow.tabMemoMdl.iModifyTime / 100);

        textDateTime.text = dateStr + "  " + timeStr;
        SetArrowEnable();
    }

    /// <summary>
    /// The slide path fills the content before the panel moves in. The fade path fills it halfway
    /// through, while the panel is fully transparent.
    /// </summary>
    private void ShowNotesDisplay(bool isSlideAnimation)
    {
        isDisplayShown = true;

        if (isSlideAnimation)
        {
            SetDisplayContent();
            MoveSlideNotesListLeft();
        }
        else
        {
            FadeOutInNotesDisplay();
        }
    }

    private void CallbackOnClickTabMemoItem(TabMemoItemRow row)
    {
        // Only one row is shown as selected: the previously selected one is cleared before the new
        // one is stored.
        if (selectedTabMemoItemRow != null)
        {
            // 前回選択セルを未選択状態に戻す
            selectedTabMemoItemRow.SetCellSelected(false);
        }
        selectedTabMemoItemRow = row;

        isNewNotes = false;

        // In edit mode a tap only changes the selection and does not open the note.
        if (!isEditMode)
        {
            ShowNotesDisplay(true);
        }
    }

    public void OnClickBack()
    {
        ShowNotesList(true);
    }

    /// <summary>
    /// Puts every BaseItemRow under the content into edit mode. isListEdited is cleared so that
    /// only changes made in this session trigger a save.
    /// </summary>
    public void OnClickEdit()
    {
        ChangeEditMode(true);
        isListEdited = false;

        BaseItemRow[] rows = tfContent.GetComponentsInChildren<BaseItemRow>();
        foreach (var eachRow in rows)
        {
            eachRow.SetEditMode(true);
        }
    }

    public void OnClickDone()
    {
        ChangeEditMode(false);

        BaseItemRow[] rows = tfContent.GetComponentsInChildren<BaseItemRow>();
        foreach (var eachRow in rows)
        {
            eachRow.SetEditMode(false);
            // A row's sibling index is its position after any drag, for example 0 for the top row.
            // It is passed on only when something changed.
            if (isListEdited) eachRow.SetNewOrder(eachRow.transform.GetSiblingIndex());
        }

        // Saves the whole list, then reloads rows and title from the database. When nothing was
        // edited, no write happens.
        if (isListEdited) //リストで変更あった場合は保存する
        {
            DataManager.Instance.UpdateTabMemosOrderAndDelete(listTabMemoModels);
            GetListAndSetContent();
            SetTitleText();
        }
    }

    private void ChangeEditMode(bool isEditOn)
    {
        isEditMode = isEditOn;
        if (isEditMode)
        {
            objEdit.SetActive(false);
            objDone.SetActive(true);
            // Add is disabled while editing, so no new row can be inserted into a list being
            // reordered.
            btnAdd.interactable = false;
        }
        else
        {
            objEdit.SetActive(true);
            objDone.SetActive(false);
            btnAdd.interactable = true;
        }
    }

    public void OnClickAdd() //+ボタンクリック時
    {
        // The new memo is stamped with the current date and time and stored in the database before
        // it is shown.
        TabMemoModel newModel = new TabMemoModel();
        AppManager.Instance.GetNowYYYYMMDDtimeHHMMSS(out newModel.iModifyDate, out newModel.iModifyTime);
        DataManager.Instance.InsertTabMemo(newModel);

        listTabMemoModels.Insert(0, newModel);
        TabMemoItemRow newRow = InsertNewRow(newModel);
        selectedTabMemoItemRow = newRow;

        isNewNotes = true;

        // When a note is already shown, the view cross-fades to the new note; from the list it
        // slides in. Either way isNewNotes opens the input field at the end.
        if (isDisplayShown)
        {
            ShowNotesDisplay(false);//表示中はフェードイン
        }
        else
        {
            ShowNotesDisplay(true);//一覧ならスライド表示
        }
    }

    public void OnClickTextEdit()
    {
        // Editing happens in the hidden input field; OnEndEditing commits its text back to the
        // model.
        inputContentHidden.text = textContent.text;
        inputContentHidden.ActivateInputField();
    }

    private void SetArrowEnable()
    {
        // IndexOf finds the selected model in the list. With 3 memos, index 0 disables Prev, index
        // 2 disables Next, and a single memo disables both. A model that is not found (-1)
        // disables both.
        int idx = listTabMemoModels.IndexOf(selectedTabMemoItemRow.tabMemoMdl);

        if (idx < 0)
        {
            btnPrevArrow.interactable = false;
            btnNextArrow.interactable = false;
        }
        else
        {
            btnPrevArrow.interactable = true;
            btnNextArrow.interactable = true;
            if (idx == 0) btnPrevArrow.interactable = false;
            if (idx == listTabMemoModels.Count - 1) btnNextArrow.interactable = false;
        }
    }

    private void SetTitleText()
    {
        if (isDisplayShown)
        {
            // The title is the note's text up to its first line break.
            StringReader sr = new StringReader(selectedTabMemoItemRow.tabMemoMdl.sTabMemoContents);
            textTitle.text = sr.ReadLine();
        }
        else
        {
            // Localized "Notes" followed by the count in brackets, such as " (3)" for three memos.
            textTitle.text = $"{DataManager.Instance.GetLocalString("Notes")} ({listTabMemoModels.Count.ToString()})";
        }
    }

    public void OnClickPrevArrow()
    {
        int idx = listTabMemoModels.IndexOf(selectedTabMemoItemRow.tabMemoMdl);
        // Only moves when there is an earlier memo. If its row can't be found under the content,
        // it falls back to the list view.
        if (0 < idx)
        {
            selectedTabMemoItemRow = GetTabMemoItemRowInTfContent(listTabMemoModels[idx - 1]);

            if (selectedTabMemoItemRow != null)
            {
                ShowNotesDisplay(false);
            }
            else
            {
                OnClickBack();
            }
        }
    }
    public void OnClickNextArrow()
    {
        int idx = listTabMemoModels.IndexOf(selectedTabMemoItemRow.tabMemoMdl);
        // Only moves when a later memo exists, with the same fallback to the list when its row is
        // missing.
        if (idx + 1 < listTabMemoModels.Count)
        {
            selectedTabMemoItemRow = GetTabMemoItemRowInTfContent(listTabMemoModels[idx + 1]);
            if (selectedTabMemoItemRow != null)
            {
                ShowNotesDisplay(false);
            }
            else
            {
                OnClickBack();
            }
        }
    }

    private TabMemoItemRow GetTabMemoItemRowInTfContent(TabMemoModel tabMemoMdl)
    {
        // Inactive rows are included. Rows are matched by comparing model references with ==.
        var rows = tfContent.GetComponentsInChildren<TabMemoItemRow>(true);
        foreach (var eachRow in rows)
        {
            if (eachRow.tabMemoMdl == tabMemoMdl)
            {
                return eachRow;
            }
        }
        return null;
    }

    public void OnClickTrashBox()
    {
        string strDel = DataManager.Instance.GetLocalString("Delete");
        // The delete runs only when the dialog action is chosen. Going back to the list reloads it
        // from the database, so the deleted memo is gone from the rows.
        AppManager.Instance.ShowCommonActionDialog(string.Empty, strDel, () =>
        {
            DataManager.Instance.DeleteTabMemo(selectedTabMemoItemRow.tabMemoMdl);
            ShowNotesList(true);
        }, null);
    }

    public void OnClickShare()
    {
        Debug.Log($"OnClickShare():{textContent.text}");
        // Shares exactly the text currently shown in the note view.
        AppManager.Instance.Share(textContent.text, null);
    }

    public void OnEndEditing() //手打ち終了時
    {
        var mdl = selectedTabMemoItemRow.tabMemoMdl;
        // Saves only when the text really changed. Then the modify stamp is refreshed, the
        // database is updated, and the view and title are redrawn.
        if (inputContentHidden.text != mdl.sTabMemoContents)
        {
            mdl.sTabMemoContents = inputContentHidden.text;
            AppManager.Instance.GetNowYYYYMMDDtimeHHMMSS(out mdl.iModifyDate, out mdl.iModifyTime);
            DataManager.Instance.UpdateTabMemo(mdl);
            SetDisplayContent();
            SetTitleText();
        }
    }

    #region//Animations
    private void FadeOutInNotesDisplay()
    {
        // Input is blocked for the whole fade. Each half takes half of DF_ANITIME_MOVE_PAGE, and
        // the content swap happens at alpha 0 between them.
        canvGpDisplay.blocksRaycasts = false;
        LeanTween.alphaCanvas(canvGpDisplay, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE * 0.5f)
        .setOnComplete(() =>
        {
            SetDisplayContent();
            SetTitleText();

            LeanTween.alphaCanvas(canvGpDisplay, 1f, GlobalDefine.DF_ANITIME_MOVE_PAGE * 0.5f)
            .setOnComplete(() =>
            {
                canvGpDisplay.blocksRaycasts = true;
                if (isNewNotes)
                {
                    inputContentHidden.ActivateInputField();
                    isNewNotes = false;
                }
            });
        });

    }

    private void MoveSlideNotesListLeft()
    {
        //アニメーション:一覧→ディスプレイ
        canvGpDisplay.blocksRaycasts = false;

        // The display starts one panel width to the right and slides to 0; a width of 750 starts
        // it at x=750.
        var posRDisplayTmp = rectDisplay.anchoredPosition;
        posRDisplayTmp.x = rectDisplay.rect.width;
        rectDisplay.anchoredPosition = posRDisplayTmp;
        // The scroll view gets the background colour during the transition;
        // MoveSlideNotesListRight clears it again at the end of its header fade.
        scrollRect.GetComponent<Image>().color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

        rectDisplay.gameObject.SetActive(true);
        imgNotesDisplayBG.enabled = true;
        imgNotesDisplayBG.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

        LeanTween.moveX(rectDisplay, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE)
        .setEase(LeanTweenType.easeOutQuad)
        .setOnComplete(() =>
        {
            // Stops the list's sideways tween if it is still running before the list is
            // deactivated.
            LeanTween.cancel(animeIDForBGImage);
            canvGpDisplay.blocksRaycasts = true;
            imgNotesDisplayBG.color = Color.clear;
            imgNotesDisplayBG.enabled = false;
            rectList.gameObject.SetActive(false);

            if (isNewNotes)
            {
                inputContentHidden.ActivateInputField();
                isNewNotes = false;
            }
        });

        var posRListTmp = rectList.anchoredPosition;
        posRListTmp.x = 0f;
        rectList.anchoredPosition = posRListTmp;

        // The list drifts left by 30% of its width (750 gives -225) over the separate
        // DF_ANITIME_MOVE_BGPAGE duration.
        animeIDForBGImage = LeanTween.moveX(rectList, -rectList.rect.width * 0.3f, GlobalDefine.DF_ANITIME_MOVE_BGPAGE).id;

        canvGpOverForSlideMove.gameObject.SetActive(true);
        canvGpOverForSlideMove.alpha = 0f;
        LeanTween.alphaCanvas(canvGpOverForSlideMove, 1f, GlobalDefine.DF_ANITIME_MOVE_PAGE)
        .setOnComplete(() =>
        {
            canvGpOverForSlideMove.gameObject.SetActive(false);
        });

        //ヘッダ：一覧→ディスプレイ
        canvGpHeader.alpha = 1f;
        // The header ignores taps until its fade back in completes.
        canvGpHeader.blocksRaycasts = false;
        LeanTween.alphaCanvas(canvGpHeader, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE * 0.5f)
        .setOnComplete(() =>
        {
            objEdit.SetActive(false);
            // isDisplayShown is already true here, so the title becomes the note's first line.
            SetTitleText();

            LeanTween.alphaCanvas(canvGpHeader, 1f, GlobalDefine.DF_ANITIME_MOVE_PAGE * 0.5f)
            .setOnComplete(() =>
            {
                objBack.SetActive(true);
                canvGpHeader.blocksRaycasts = true;
            });
        });
    }

    /// <summary>
    /// Reverses the left slide. The list returns from -30% of its width to 0, the display moves out
    /// to the right, and the overlay fades from 1 to 0.
    /// </summary>
    private void MoveSlideNotesListRight()
    {   
        //アニメーション:ディスプレイ→一覧
        canvGpDisplay.blocksRaycasts = false;
        var posRListTmp = rectList.anchoredPosition;
        posRListTmp.x = -rectList.rect.width * 0.3f;
        rectList.anchoredPosition = posRListTmp;
        rectList.gameObject.SetActive(true);
        imgNotesDisplayBG.enabled = true;
        imgNotesDisplayBG.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

        LeanTween.moveX(rectList, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE)
        .setOnComplete(() =>
        {
            imgNotesDisplayBG.color = Color.clear;
            imgNotesDisplayBG.enabled = false;
            rectDisplay.gameObject.SetActive(false);
        });

        var posRDisplayTmp = rectDisplay.anchoredPosition;
        posRDisplayTmp.x = 0f;
        rectDisplay.anchoredPosition = posRDisplayTmp;

        // The display is deactivated by the list tween's completion above, not by this one.
        LeanTween.moveX(rectDisplay, rectDisplay.rect.width, GlobalDefine.DF_ANITIME_MOVE_OVPAGE)
        .setOnComplete(() =>
        {

        });

        canvGpOverForSlideMove.gameObject.SetActive(true);
        canvGpOverForSlideMove.alpha = 1f;
        LeanTween.alphaCanvas(canvGpOverForSlideMove, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE)
        .setOnComplete(() =>
        {
            canvGpOverForSlideMove.gameObject.SetActive(false);
        });

        //ヘッダ：ディスプレイ→一覧
        canvGpHeader.alpha = 1f;
        canvGpHeader.blocksRaycasts = false;
        LeanTween.alphaCanvas(canvGpHeader, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE * 0.5f)
        .setOnComplete(() =>
        {
            objBack.SetActive(false);
            // isDisplayShown is already false, so the title becomes the localized label with the
            // count.
            SetTitleText();

            LeanTween.alphaCanvas(canvGpHeader, 1f, GlobalDefine.DF_ANITIME_MOVE_PAGE * 0.5f)
            .setOnComplete(() =>
            {
                objEdit.SetActive(true);
                canvGpHeader.blocksRaycasts = true;
                scrollRect.GetComponent<Image>().color = Color.clear;
            });
        });
    }
    #endregion//Animations

    #region//Touch Event in row

    /// <summary>
    /// リストタッチ開始時:行状態リセット
    /// </summary>
    public void OnPotentialDragInScrollView()
    {
        Debug.Log("OnPotentialDragInScrollView");
        //行状態：ドラッグ(行削除)確認モードリセット
        if (targetDelConfirmRow != null)
        {
            // Schedules the confirm reset after waitTimeEndDelConfirm. The closure reads
            // targetDelConfirmRow when it fires, and it does nothing if the flag was cleared in
            // the meantime.
            flagEndDelConfirmDelay = true;
            LeanTween.delayedCall(waitTimeEndDelConfirm, () =>
            {
                if (flagEndDelConfirmDelay)
                {
                    targetDelConfirmRow.EndDelConfirm(true);
                    flagEndDelConfirmDelay = false;
                    targetDelConfirmRow = null;
                }
            });
        }
    }

    /// <summary>
    /// リストタッチ移動開始
    /// </summary>
    public void OnBeginDragInScrollView()
    {
        Debug.Log("OnBeginDragInScrollView");
        if (isGripMode)
        {
            // rectDragItem is set only while grip mode is on, so the forward happens only during a
            // grip.
            var gripEventRecver = rectDragItem.GetComponentInChildren<GripEventRecver>();
            gripEventRecver.SetDragingFlag();
        }
    }

    /// <summary>
    /// リストタッチ離指し
    /// </summary>
    public void OnEndDragInScrollView()
    {
        Debug.Log("OnEndDragInScrollView");
        if (isGripMode)
        {
            var gripEventRecver = rectDragItem.GetComponentInChildren<GripEventRecver>();
            gripEventRecver.OnPointerUpInScroll();
        }
    }

    /// <summary>
    /// リストタッチ移動
    /// </summary>
    public void OnDragInScrollView(BaseEventData baseEventData)
    {
        if (isGripMode)
        {
            // The pointer position is converted into the content's local space, and the gripped
            // row's y is set directly to it.
            Vector2 localPos = tfContent.InverseTransformPoint(((PointerEventData)baseEventData).position);

            Vector2 posItemLGripTmp = rectDragItem.anchoredPosition;
            posItemLGripTmp.y = localPos.y;
            rectDragItem.anchoredPosition = posItemLGripTmp;

            CheckAndMoveItems(localPos.y);
            // The same pointer position, converted into viewport local space, decides auto-scroll.
            Vector2 localPosOnViewPort = rectScrollViewPort.transform.InverseTransformPoint(((PointerEventData)baseEventData).position);
            CheckScroll(localPosOnViewPort.y);
        }
    }

    /// <summary>
    /// 削除時の１クリック後
    /// </summary>
    /// <param name="row">対象</param>
    public void SetDelConfirmModeRow(BaseItemRow row)
    {
        // Cancels any pending delayed reset and ends the previous row's confirm state before the
        // new row takes over.
        if (targetDelConfirmRow != null)
        {
            SetOffFlagEndDelConfirm();
            targetDelConfirmRow.EndDelConfirm(false);
        }
        targetDelConfirmRow = row;
    }

    public void SetOffFlagEndDelConfirm()
    {
        flagEndDelConfirmDelay = false;
    }

    public void SetListEdited()
    {
        isListEdited = true;
    }

    #endregion

    #region//Grip and Move Items

    public void SetGripMode(bool isOn, RectTransform rectTarget, int sibIdx)
    {
        isGripMode = isOn;

        // The layout group is turned off during a grip so that rows can be placed by anchored y
        // without it overriding them.
        VerticalLayoutGroup vLayout = tfContent.GetComponent<VerticalLayoutGroup>();

        if (isGripMode)
        {
            scrollRect.vertical = false;
            vLayout.enabled = false;

            rectDragItem = rectTarget;
            yPosTmp = rectDragItem.anchoredPosition.y;
            ySizeTmp = rectDragItem.rect.size.y;
            prevTargetIndex = sibIdx;

            var rows = tfContent.GetComponentsInChildren<BaseItemRow>();

            if (rows.Length == 0)
            {
                y0IdxPos = 0f;
            }
            else
            {
                // GetComponentInChildren checks the row's own object first, so this is the first
                // row's own RectTransform.
                y0IdxPos = rows[0].GetComponentInChildren<RectTransform>().anchoredPosition.y + ySizeTmp * 0.5f;
            }

            Debug.Log($"yPosTmp:{yPosTmp} ySizeTmp:{ySizeTmp} y0IdxPos:{y0IdxPos}");

            // The gripped row becomes the last sibling, so it draws above the others and sits last
            // in later GetComponentsInChildren arrays.
            rectDragItem.SetSiblingIndex(rows.Length);

            scrollDirectionAndVolume = 0f;
            // Content taller than the viewport gives a positive limit; shorter content gives a
            // negative one, which ScrollInGripMode treats as 0.
            downlimit = rectContent.sizeDelta.y - rectScrollViewPort.rect.height;
            coroutineScrollInGripMode = StartCoroutine(ScrollInGripMode());
        }
        else
        {
            // The dropped row goes back into the slot it ended in. Re-enabling the layout then
            // snaps all rows to their sibling order.
            rectDragItem.SetSiblingIndex(prevTargetIndex);
            rectDragItem = null;
            CancelAllMoveItemAnimation();
            StopCoroutine(coroutineScrollInGripMode);
            vLayout.enabled = true;
            // Vertical scrolling resumes one frame later, after the layout has been rebuilt.
            StartCoroutine(ScrollOnDelay());
        }
    }

    private IEnumerator ScrollOnDelay()
    {
        yield return null;
        scrollRect.vertical = true;
    }

    private void CheckAndMoveItems(float yPosDrag)
    {
        // A drag above the first slot's edge changes nothing.
        if (y0IdxPos < yPosDrag) return;

        var rows = tfContent.GetComponentsInChildren<BaseItemRow>();
        int targetIndex = -1;
        // Picks the first slot whose lower edge lies below the finger. With y0IdxPos 0, height 100
        // and drag y -250, the edges are -100, -200 and -300, so the target is 2. Past the last
        // edge, the target is the last index.
        for (int i = 0; i < rows.Length; i++)
        {
            if (y0IdxPos - ySizeTmp * (i + 1) < yPosDrag)
            {
                targetIndex = i;
                break;
            }
        }
        if (targetIndex == -1) targetIndex = rows.Length - 1;

        if (prevTargetIndex == targetIndex)
        {
            return;
        }
        else if (prevTargetIndex < targetIndex)
        {
            // Moving down, the rows between the old and new slots shift up one slot to slot centre
            // y0IdxPos - h*(i-1) - h/2. Going from 1 to 3 moves rows[1] and rows[2] into slots 1
            // and 2.
            for (int i = prevTargetIndex + 1; i <= targetIndex; i++)
            {
                RectTransform rowRectTf = rows[i - 1].GetComponent<RectTransform>();
                int id = LeanTween.moveY(rowRectTf, y0IdxPos - ySizeTmp * (i - 1) - ySizeTmp * 0.5f, animeTimeMoveItem).id;
                hashIDForItemMoveAnime.Add(id);
            }
            prevTargetIndex = targetIndex;
            SetListEdited();
        }
        else if (targetIndex < prevTargetIndex)
        {
            // Moving up, rows target..prev-1 shift down one slot each, to slot i+1's centre.
            for (int i = targetIndex; i < prevTargetIndex; i++)
            {
                RectTransform rowRectTf = rows[i].GetComponent<RectTransform>();
                int id = LeanTween.moveY(rowRectTf, y0IdxPos - ySizeTmp * (i + 1) - ySizeTmp * 0.5f, animeTimeMoveItem).id;
                hashIDForItemMoveAnime.Add(id);
            }
            prevTargetIndex = targetIndex;
            SetListEdited();
        }
    }

    private void CheckScroll(float yPosDrag)
    {
        // The code treats viewport local y as 0 at the top and -height at the bottom. At y=-30 the
        // delta is -0.1*(−30+80) = -5 per frame.
        if (-hScrollJudgeTopViewPort < yPosDrag)//上
        {
            scrollDirectionAndVolume = -scrollSpeedRGrip * (yPosDrag + hScrollJudgeTopViewPort);
        }
        else if (yPosDrag < -rectScrollViewPort.rect.height + hScrollJudgeBotViewPort) //下
        {
            scrollDirectionAndVolume = scrollSpeedRGrip * (-yPosDrag + (-rectScrollViewPort.rect.height + hScrollJudgeBotViewPort));
        }
        else
        {
            scrollDirectionAndVolume = 0;
        }
    }

    private IEnumerator ScrollInGripMode()
    {
        while (true)
        {
            yield return null;
            // Runs every frame until StopCoroutine in SetGripMode. The content y is clamped to
            // 0..downlimit, or to 0 when the content is shorter than the viewport.
            if (scrollDirectionAndVolume != 0)
            {
                Vector2 posRContentTmp = rectContent.anchoredPosition;
                posRContentTmp.y = posRContentTmp.y + scrollDirectionAndVolume;

                if (posRContentTmp.y < 0)
                {
                    posRContentTmp.y = 0;
                }
                else if (downlimit < posRContentTmp.y)
                {
                    if (downlimit < 0)
                    {
                        posRContentTmp.y = 0;
                    }
                    else
                    {
                        posRContentTmp.y = downlimit;
                    }
                }

                rectContent.anchoredPosition = posRContentTmp;
            }
        }
    }

    private void CancelAllMoveItemAnimation()
    {
        foreach (int id in hashIDForItemMoveAnime)
        {
            LeanTween.cancel(id);
        }
        // Cleared so that ids from finished grips are not cancelled again.
        hashIDForItemMoveAnime.Clear();
    }
    #endregion

    #region//Scroll Focus

    private IEnumerator ScrollBottomDelay(float tgtPosY) //内部コンテンツのサイズに応じてちょっと待つ
    {
        // Waits one frame once when the viewport is not set yet, and proceeds only if it has been
        // set by then.
        if (rectScrollViewPort == null)//未設定の場合があるのでリトライ
        {
            yield return null;
        }

        if (rectScrollViewPort != null) StartCoroutine(CallSizeFilterScaled(ScrollBottom, rectScrollViewPort, tgtPosY));
        yield return null;
    }

    private void ScrollBottom(float height, float tgtPosY)
    {
        // This local variable shadows the field, so the grip-mode limit is left unchanged. For
        // content 1500 tall in a 1000 viewport the limit is 500.
        float downlimit = rectContent.sizeDelta.y - height;

        // A target between -0.1 and the limit replaces it, so 200 scrolls to 200, while -1 or 600
        // scrolls to the bottom, 500. Nothing moves when the result is not above 0.
        if (-0.1f < tgtPosY && tgtPosY < downlimit) downlimit = tgtPosY;
        if (0 < downlimit)
        {
            Vector2 posTmp = rectContent.anchoredPosition;
            posTmp.y = downlimit;
            rectContent.anchoredPosition = posTmp;
        }
    }

    private IEnumerator CallSizeFilterScaled(System.Action<float, float> callback, RectTransform rectTf, float tgtPosY)//縮む後の大きさをcallback
    {
        // Polls once per frame until the height is the same on two consecutive frames, then passes
        // that settled height to the callback.
        float height = rectTf.rect.height;
        yield return null;

        while (height != rectTf.rect.height)
        {
            Debug.Log("hhhhhhhhhhhhhh:" + height);
            height = rectTf.rect.height;
            yield return null;
        }

        callback(height, tgtPosY);
    }

    private void ScrollDelay(float posY)
    {
        // Waits for the viewport height to settle, then lets DoScroll set the position.
        StartCoroutine(CallSizeFilterScaled(DoScroll, rectScrollViewPort, posY));
    }

    private void DoScroll(float height, float tgtPosY)
    {
        Vector2 posTmp = rectContent.anchoredPosition;
        // Sets the content y as given, with no clamping to the scroll range.
        posTmp.y = tgtPosY;
        rectContent.anchoredPosition = posTmp;
    }

    #endregion
}
