/*
 * Drives the item detail panel that slides in from the right to create, edit or inspect one stock
 * item or group held in itemMdl. Show picks one of three modes from the model: new (item ID 0),
 * edit (isEditMode), or view of an existing item. In view mode most changes go to DataManager at
 * once, and Revert restores what Show prepared on entry. In new and edit modes changes stay on
 * itemMdl until Done inserts or updates it, while Cancel restores or discards them. Counts, dates,
 * icon, parent group and three sub-lists (history, price, memo) are edited through popups,
 * dialogs, an in-panel date popup and an additively loaded icon scene, mostly reporting back
 * through callbacks. flgEdited (0, 1 or 2) carries the edit state to the caller when Hide starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

/// <summary>
/// Before Show, the caller sets itemMdl and, for the dialogs and the drag-slide, canvCtrl,
/// canvasUnder, targetDragRectUnder and rectMenuItem. Start wires the toggle, segment and
/// slide-grip callbacks and parks the panel off screen.
/// </summary>
public class InputItemController : MonoBehaviour
{
    #region SerializeField

    /// <summary>
    /// Its GraphicRaycaster is switched off while the panel slides or the icon scene covers it, so
    /// taps are not taken mid-transition.
    /// </summary>
    [SerializeField] private Canvas canvInputItem;

    [SerializeField] private RectTransform rectBase;
    [SerializeField] private GameObject objImageBG;

    [SerializeField] private Text textBackFolderName;
    [SerializeField] private RectTransform rectBackButton;
    /// <summary>
    /// Shown only in view mode; made interactable by EnableRevertButton(true) after the first
    /// recorded change.
    /// </summary>
    [SerializeField] private Button btnRevert;

    [SerializeField] private GameObject objBtnCancel;
    [SerializeField] private GameObject objBtnDone;
    [SerializeField] private Text textHeaderTitle;
    [SerializeField] private RawImage imgIcon;
    [SerializeField] private Text textItemName;
    [SerializeField] private Text textItemNamePlaceHolder;
    [SerializeField] private InputField inputItemName;
    [SerializeField] private ScrollableInputField scInputItemName;

    [SerializeField] private Text textDateCapt;
    [SerializeField] private Text textBaseDate;
    [SerializeField] private Text textAdvDate;
    [SerializeField] private Text textWarnDate;
    [SerializeField] private Text textCurrentValue;
    [SerializeField] private Text textCurrentSuffix;
    [SerializeField] private Text textAdvValue;
    [SerializeField] private Text textAdvMode;
    [SerializeField] private Text textWarnValue;
    [SerializeField] private Text textWarnMode;

    [SerializeField] private GameObject objDateEntryPopup;
    [SerializeField] private CanvasGroup canvDateEntryPopupBG;
    [SerializeField] private InputField inputDateCapt;
    [SerializeField] private Text textDateBaseDate;
    [SerializeField] private Text textDateAdvDate;
    [SerializeField] private Text textDateWarnDate;
    /// <summary>
    /// Each toggle tells whether its date is kept when OK is pressed; a date whose toggle is off is
    /// stored as 0.
    /// </summary>
    [SerializeField] private OnOffButton btnOnOffBaseDate;
    [SerializeField] private OnOffButton btnOnOffAdvDate;
    [SerializeField] private OnOffButton btnOnOffWarnDate;
    [SerializeField] private Image imgBtnBaseDate;
    [SerializeField] private Image imgBtnAdvDate;
    [SerializeField] private Image imgBtnWarnDate;

    [SerializeField] private GameObject objAreaChangeGroup;        

    [SerializeField] private GameObject objGroupTreeView;
    [SerializeField] private Transform tfGroupTreeViewContent;
    [SerializeField] private GameObject prefabGroupTreeItemRow;
    [SerializeField] private GameObject objChangeTo;
    [SerializeField] private RawImage rawChangeToIcon;
    [SerializeField] private Text textChangeToGroupName;

    /// <summary>
    /// Hidden by SetContent in edit mode or for a group, where the count and date areas are not
    /// shown.
    /// </summary>
    [SerializeField] private GameObject[] hideObjForEditModeOrGroupEdit;

    [SerializeField] private SegmentController segmentSubInfo;
    [SerializeField] private Button btnSubInfoEdit;
    [SerializeField] private Button btnSubInfoEditDone;
    [SerializeField] private Button btnSubInfoAdd;

    [SerializeField] private Transform tfListContent;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform rectScrollViewPort;
    [SerializeField] private GameObject prefabHistoryItemRow;
    [SerializeField] private GameObject prefabPriceItemRow;
    [SerializeField] private GameObject prefabMemoItemRow;
    [SerializeField] private GameObject objShowAll;
    [SerializeField] private VerticalLayoutGroup vLayoutGp;

    /// <summary>
    /// Active only in view mode outside list editing; dragging it moves the whole panel sideways to
    /// go back.
    /// </summary>
    [SerializeField] private SlideGripEventRecver slideGrip;

    [SerializeField] private HistEntryPopup popupHistEntry;
    [SerializeField] private PriceEntryPopup popupPriceEntry;
    [SerializeField] private MemoEntryPopup popupMemoEntry;
    [SerializeField] private IconViewPopup popupIconView;

    #endregion
    #region public field

    /// <summary>
    /// Set from outside; supplies the number, calendar and input-history dialogs and the footer
    /// menu. Only OnClickNumberArea tests it for null.
    /// </summary>
    [System.NonSerialized] public CanvasController canvCtrl;
    /// <summary>
    /// Must be set before Show, which reads its ID, type and isEditMode to pick the mode; edits are
    /// written straight into this object.
    /// </summary>
    [System.NonSerialized] public ItemModel        itemMdl;

    // ドラッグスライドメニューが1層目と2層目とで異なる構造（上下関係）なため必要な変数
    // 監視対象の canvasとメニュー本体のRectTransform
    [System.NonSerialized] public Canvas canvasUnder;
    [System.NonSerialized] public RectTransform targetDragRectUnder;
    // 2層目のメニューもスライドさせるため
    [System.NonSerialized] public RectTransform rectMenuItem;

    #endregion
    #region private field

    /// <summary>
    /// Assigned in Start; CallbackSegSubInfo checks it for null, so a list build that runs before
    /// Start skips saving the scroll position.
    /// </summary>
    private RectTransform rectListContent;
    /// <summary>
    /// Cached rows of each sub-list. An empty list makes the matching SetList method query
    /// DataManager again, so clearing a list is how the code forces a reload.
    /// </summary>
    private List<HistModel> listHistModels = new List<HistModel>();
    private List<PriceModel> listPriceModels = new List<PriceModel>();
    private List<MemoModel> listMemoModels = new List<MemoModel>();

    /// <summary>
    /// Set to rectBase when a slide drag starts; CancelSlideDragMove tweens it back to x = 0.
    /// </summary>
    private RectTransform targetDragRect;
    private bool isSlideMode = false;

    /// <summary>
    /// Guards Show and Hide; set true when the slide-in tween completes and false when the
    /// slide-out completes.
    /// </summary>
    private bool isShown = false;
    private System.Action<int> callActionStartHide = null;
    private System.Action callActionEndHide = null;
    /// <summary>
    /// Edit state passed to the start-of-hide callback: 0 unchanged, 1 changed, 2 set only by Done
    /// in edit mode when the parent group changed.
    /// </summary>
    private int flgEdited = 0;
    /// <summary>
    /// True when Show finds item ID 0; then no DataManager update of the item runs until Done
    /// inserts it.
    /// </summary>
    private bool isNewItem = false;
    private bool isGroupEdit = false;
    /// <summary>
    /// Snapshot used by Done, Cancel and the icon picker: Show fills name, icon and parent in edit
    /// mode, and OnClickChangeIcon fills only the icon in view mode.
    /// </summary>
    private ItemModel itemMdlTmp = null;
    private bool isListEditMode = false;
    private bool isListGripMode = false;

    /// <summary>
    /// Once true for a list, its later queries drop the row limit and no first row is skipped. Show
    /// does not reset these flags.
    /// </summary>
    private bool isHistShowAll = false;
    private bool isPriceShowAll = false;
    private bool isMemoShowAll = false;

    /// <summary>
    /// Order value of the first row shown in each list, or -1 while a reload is looking for it.
    /// OnClickSubInfoEditDone renumbers rows from it.
    /// </summary>
    private int orderBaseHist = 0;
    private int orderBasePrice = 0;
    private int orderBaseMemo = 0;

    /// <summary>
    /// History record built from count changes in this session; null until the first change, after
    /// which later changes rewrite the same record.
    /// </summary>
    private HistModel histMdlCurrent = null;
    private HistoryItemRow histRowCurrent = null;
    /// <summary>
    /// Count when the existing item was shown; every history record stores its difference from this
    /// value.
    /// </summary>
    private decimal mNumberOfPiecesTmp = default(decimal);
    /// <summary>
    /// ID of the session's history record, used to find its row again after the list reloads; 0
    /// when there is none.
    /// </summary>
    private int histIDCurrent = 0;

    private HistoryItemRow selectedHistItemRow = null;
    private PriceItemRow selectedPriceItemRow = null;
    private MemoItemRow selectedMemoItemRow = null;

    /// <summary>
    /// Saved content y for each tab; -1 means nothing saved, which ScrollBottom treats as scroll to
    /// the bottom.
    /// </summary>
    private float scrollPosYHist = -1f;
    private float scrollPosYPrice = -1f;
    private float scrollPosYMemo = -1f;

    /// <summary>
    /// Bottom padding restored when the banner hides; Show raises it to 150 while the banner is
    /// visible.
    /// </summary>
    private const int OrgOffsetBottom = 30;
    /// <summary>
    /// Copy of the values sent to the number dialog, compared with the returned model to tell
    /// whether anything changed.
    /// </summary>
    private NumberDialogModel dialogMdlTmp = new NumberDialogModel();

    private bool isAdShown = false;

    /// <summary>
    /// Working copies of the three dates while the date popup is open; they reach itemMdl only in
    /// OnClickDateEntryOK.
    /// </summary>
    private int tmpBaseDateYMD = 0;
    private int tmpAdvDateYMD = 0;
    private int tmpWarnDateYMD = 0;
    /// <summary>
    /// Which date the calendar is editing: 0 base, 1 advisory, 2 warning. CallbackDayChoose routes
    /// the chosen day by it.
    /// </summary>
    private int selectedDateArea = 0;

    // 以下、ドラッグリスト関連

    private BaseItemRow targetDelConfirmRow = null;
    /// <summary>
    /// Set when a list drag should end delete-confirm mode after the delay; clearing it before the
    /// delay fires keeps the mode.
    /// </summary>
    private bool flagEndDelConfirmDelay = false;
    // 削除確認モードを解除するまでの待ち時間
    private const float waitTimeEndDelConfirm = 0.3f;
    // ドラッグモードを解除した際のアイテムの位置移動速度
    private const float animeTimeMoveItem = 0.3f;
    // ドラッグ中の自動スクロール初速、画面距離に対して等倍なので下の値）
    private const float scrollSpeedRGrip = 0.1f;

    /// <summary>
    /// Row being dragged in grip mode; null otherwise.
    /// </summary>
    private RectTransform rectDragItem = null;
    /// <summary>
    /// Layout captured when the grip starts: the dragged row's y and height, the top edge of slot
    /// 0, and the slot the row now targets. Every slot is taken to be as high as the dragged row.
    /// </summary>
    private float yPosTmp;
    private float ySizeTmp;
    private float y0IdxPos;
    private int prevTargetIndex;
    /// <summary>
    /// IDs of the row-shift tweens, cancelled together when the grip ends.
    /// </summary>
    private HashSet<int> hashIDForItemMoveAnime = new HashSet<int>();

    /// <summary>
    /// Bands near the top and bottom of the viewport where a dragged row starts auto-scroll.
    /// </summary>
    private float hScrollJudgeTopViewPort = 80;
    private float hScrollJudgeBotViewPort = 80;
    /// <summary>
    /// Largest content y allowed during grip auto-scroll: content height minus viewport height,
    /// captured when the grip starts.
    /// </summary>
    private float downlimit;
    /// <summary>
    /// Content y change per frame, set by CheckScroll and applied by ScrollInGripMode; 0 stops
    /// scrolling.
    /// </summary>
    private float scrollDirectionAndVolume = 0f;
    private Coroutine coroutineScrollInGripMode;

    // ここまで以下、ドラッグリスト関連

    private bool isListEdited = false;

    /// <summary>
    /// Built on the first opening of the group tree and reused afterwards; Show does not clear it.
    /// </summary>
    private List<TreeFolderModel> listTreeFolder = null;
    private GroupTreeItemRow selectedRow = null;
    /// <summary>
    /// Left offset of the group-name label, saved while the icon is hidden for the root entry and
    /// put back when a group with an icon is chosen.
    /// </summary>
    private float leftTextChangeToGroupNameTmp = 0f;

    /// <summary>
    /// x of the lower layer when the slide drag started; the lower layer and menu move relative to
    /// it and are tweened back to it.
    /// </summary>
    private float fXUnderInit;

    #endregion
    #region Start.DelegateMethods

    // Start is called before the first frame update
    void Start()
    {
        // Cached first so CallbackSegSubInfo can save scroll positions from now on.
        rectListContent = tfListContent.GetComponent<RectTransform>();

        // Closed without animation so the popup is not visible on first open.
        HideDateEntryPopup();

        btnOnOffBaseDate.SetCallbackOnClick(CallbackOnOffBaseDate);
        btnOnOffAdvDate.SetCallbackOnClick(CallbackOnOffAdvDate);
        btnOnOffWarnDate.SetCallbackOnClick(CallbackOnOffWarnDate);

        segmentSubInfo.SetCallbackOnClickSegmentItem(CallbackSegSubInfo);

        slideGrip.SetCallback(
            SlideGripCallbackOnDragStarted,
            SlideGripCallbackOnDrag,
            SlideGripCallbackOnDragEnd
        );

        // Parks the panel off screen and marks it hidden so the first Show proceeds.
        SetBaseRight();
    }

    #endregion
    #region show/hide, init

    private void SetBaseRight()
    {
        isShown = false;
        // An x equal to the panel's own width places it just past the right edge; Show tweens x
        // back to 0.
        rectBase.anchoredPosition = new Vector2(rectBase.rect.width, 0);
    }

    public void OnClickScrollTop()
    {
        Debug.Log("OnClickScrollTop");

        ScrollRect tgtScrollRect = scrollRect;
        // Tweens normalizedPosition to (1, 1) over 0.2 seconds; y = 1 is the top of a ScrollRect.
        // The rect is copied into a local that the update lambda writes to.
        LeanTween.value(this.gameObject, tgtScrollRect.normalizedPosition, Vector2.one, 0.2f).setOnUpdate(
            (Vector2 val) =>
            {
                tgtScrollRect.normalizedPosition = val;
            }
        );
    }

    public void Show(System.Action callbackShown, System.Action<int> callbackStartHide, System.Action callbackEndHide)
    {
        // Ignored once the panel is fully shown.
        if (isShown) //多重出現禁止
        {
            return;
        }

        // Closes any date popup left open at the last Hide, without animation.
        HideDateEntryPopup(false);

        // The background image stays on during the slide and is turned off when the tween
        // completes.
        objImageBG.SetActive(true);

        // Item ID 0 marks an item not yet inserted; any type other than ITEM is handled as a
        // group.
        isNewItem = (itemMdl.iItemID == 0);
        isGroupEdit = (itemMdl.iItemType != (int)GlobalDefine.ItemType.ITEM);

        if (IsDoneCancel()) // 新規、もしくは編集モードなら
        {
            if (itemMdl.isEditMode)
            {
                // Only the three fields the edit screen can change are kept for Cancel and Done.
                itemMdlTmp = new ItemModel();
                itemMdlTmp.sItemName = itemMdl.sItemName;
                itemMdlTmp.iIconID = itemMdl.iIconID;
                itemMdlTmp.iParentItemID = itemMdl.iParentItemID;

                // The change-to line and group tree start hidden; OnClickChangeGroup opens the
                // tree.
                objChangeTo.SetActive(false);
                HideGroupTreeView();
            }
            // Slide-back is off in new and edit modes, where the panel is left through Done or
            // Cancel.
            slideGrip.gameObject.SetActive(false);
        }
        else // 編集モードでなければ
        {
            // View mode: PrepareDataEditItemForRevert is called with the item ID, and
            // OnClickRevert later calls the matching Revert methods.
            DataManager.Instance.PrepareDataEditItemForRevert(itemMdl.iItemID);

            // Baseline for the difference SetCurrentHistory records.
            mNumberOfPiecesTmp = itemMdl.mNumberOfPieces;

            // 広告
            if (DataManager.Instance.isAdMobBanrLoaded)
            {
                // The list's bottom padding grows to 150 only when a banner was loaded, and
                // isAdShown records it so HideAdBanner undoes it once.
                RectOffset offset = vLayoutGp.padding;
                offset.bottom = 150;
                vLayoutGp.padding = offset;
                DataManager.Instance.ShowAdMobBanner();
                isAdShown = true;
            }

            slideGrip.gameObject.SetActive(true);
        }

        // Done, Cancel and the header appear only in new or edit mode; Back and Revert only in
        // view mode; the group-change area only in edit mode.
        objBtnDone.SetActive( IsDoneCancel() );
        SetTitleHeader();
        objBtnCancel.SetActive( IsDoneCancel() );
        rectBackButton.gameObject.SetActive( ! IsDoneCancel() );
        btnRevert.gameObject.SetActive( ! IsDoneCancel() );
        objAreaChangeGroup.SetActive( itemMdl.isEditMode );

        // List editing is switched off before the content is built, which also resets the list
        // buttons.
        ChangeSubInfoEditMode(false);
        SetContent();

        // Taps are blocked while the panel slides in and enabled again when the tween completes.
        canvInputItem.GetComponent<GraphicRaycaster>().enabled = false;

        // Stored for Hide, which calls them at the start and end of its slide-out.
        callActionStartHide = callbackStartHide;
        callActionEndHide = callbackEndHide;

        // When the slide ends, input is enabled and, for a new item, the name field takes focus.
        LeanTween.moveX(rectBase, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE ).setEaseOutQuad().setOnComplete(
            () =>
            {                
                isShown = true;
                canvInputItem.GetComponent<GraphicRaycaster>().enabled = true;
                objImageBG.SetActive(false);
                if (callbackShown != null)
                {
                    callbackShown();
                }
                if( isNewItem )
                {
                    scInputItemName.ActivateInputField();
                }
            }
        );
    }

    private void HideAdBanner()
    {
        // Returns when Show did not show the banner, so the padding and the hide call run once per
        // shown banner.
        if( ! isAdShown )
        {
            return;
        }

        isAdShown = false;

        // Padding goes back to OrgOffsetBottom, undoing the 150 set in Show.
        RectOffset offset = vLayoutGp.padding;
        offset.bottom = OrgOffsetBottom;
        Debug.Log("offset:" + offset);
        vLayoutGp.padding = offset;

        DataManager.Instance.HideAdMobAds();
    }

    private void Hide()
    {
        if( ! isShown )
        {
            return;
        }

        objImageBG.SetActive(true);

        // Input is blocked at once, and the start callback receives flgEdited before the slide-out
        // begins.
        canvInputItem.GetComponent<GraphicRaycaster>().enabled = false;

        if (callActionStartHide != null)
        {
            callActionStartHide(flgEdited);
        }

        // Slides to x = panel width, then disables the canvas and deactivates this GameObject
        // before the end callback runs.
        LeanTween.moveX(rectBase, rectBase.rect.width, GlobalDefine.DF_ANITIME_MOVE_OVPAGE ).setOnComplete(
            () => {
                isShown = false;
                canvInputItem.enabled = false;
                this.gameObject.SetActive(false);

                // 拾ってきたアイコンのテクスチャを解放
                if( 7 <= itemMdl.iIconID.ToString().Length && imgIcon.texture != null && !DataManager.Instance.IsCachedIconTexture(imgIcon.texture) )
                {
                    // Icon IDs of seven or more digits (1000000 and up) whose texture is not in
                    // DataManager's cache have that texture destroyed and the reference cleared;
                    // cached textures are kept.
                    UnityEngine.Object.Destroy(imgIcon.texture);
                    imgIcon.texture = null;
                }

                if (callActionEndHide != null)
                {
                    callActionEndHide();
                }
            }
        );

        // The banner is hidden right away, not when the slide ends.
        HideAdBanner();
    }



    #endregion
    #region SetContent

    private void SetTitleHeader()
    {
        // Edit mode takes precedence over new mode; view mode hides the title.
        if( itemMdl.isEditMode )
        {
            textHeaderTitle.gameObject.SetActive(true);

            if (isGroupEdit) // グループ
            {
                textHeaderTitle.text = DataManager.Instance.GetLocalString("Edit Group");
            }
            else // アイテム
            {
                textHeaderTitle.text = DataManager.Instance.GetLocalString("Edit Item");
            }
        }
        else if (isNewItem) // 新規登録モード
        {
            if (isGroupEdit) // グループ
            {
                textHeaderTitle.text = DataManager.Instance.GetLocalString("New Group");
            }
            else // アイテム
            {
                textHeaderTitle.text = DataManager.Instance.GetLocalString("New Item");
            }
        }
        else
        {
            textHeaderTitle.gameObject.SetActive(false);
        }
    }

    private void SetContent()
    {
        // Resets flgEdited to 0 and disables Revert, so a freshly shown or reverted item counts as
        // unchanged.
        EnableRevertButton(false);
        SetCurrentFolderName();
        SetIcon(itemMdl.iIconID);
        SetPlaceHolderName();
        SetItemName();

        // Edit mode and groups show only name and icon; the count and date areas are filled only
        // for an item outside edit mode.
        if( itemMdl.isEditMode || isGroupEdit ) // 編集モードかグループなら
        {
            foreach( GameObject obj in hideObjForEditModeOrGroupEdit )
            {
                obj.SetActive(false);
            }
        }
        else
        {
            SetDateAreaValue();
            SetCurrentAreaValue();
            SetAttentionAreaValue();
            SetWarningAreaValue();
        }

        // The last tab chosen, kept in settings, is selected again, and calling the segment
        // callback directly builds its list.
        int lastSelectedTab = SettingData.Instance.lastSelectedSubInfo;
        segmentSubInfo.SetSelectedItem(lastSelectedTab);
        CallbackSegSubInfo(lastSelectedTab);
    }

    private void SetCurrentFolderName()
    {
        if( IsDoneCancel() ) // 新規、もしくは編集モードなら
        {
            return;
        }

        // The back button shows the parent folder's name, or the localized "Back" when
        // itemMdl.isBackCheckOrSearch is set or the name is blank.
        TreeCntModel model = DataManager.Instance.GetCntModel(itemMdl.iParentItemID);
        if( model != null )
        {
            if( itemMdl.isBackCheckOrSearch )
            {
                textBackFolderName.text = DataManager.Instance.GetLocalString( "Back" );
            }
            else
            {
                textBackFolderName.text = ( model.sItemName.Trim() == string.Empty ? DataManager.Instance.GetLocalString( "Back" ) : model.sItemName );

                // A short name shrinks both the label and the back button by the unused width:
                // with a 200-wide label and a preferred width of 120, both become 80 narrower. A
                // name that does not fit wraps instead.
                float preferW = textBackFolderName.preferredWidth;
                RectTransform rectTf = textBackFolderName.GetComponent<RectTransform>();

                if( preferW < rectTf.rect.width )
                {
                    float deltaW = rectTf.rect.width - preferW;

                    rectTf.sizeDelta = new Vector2( preferW, rectTf.sizeDelta.y );

                    Vector2 backBtnSize = rectBackButton.sizeDelta;
                    backBtnSize.x -= deltaW;
                    rectBackButton.sizeDelta = backBtnSize;
                }
                else
                {
                    textBackFolderName.horizontalOverflow = HorizontalWrapMode.Wrap;
                }
            }
        }
    }

    private void SetPlaceHolderName()
    {
        if( isGroupEdit )
        {
            textItemNamePlaceHolder.text = DataManager.Instance.GetLocalString("Group Name");
        }
        else
        {
            textItemNamePlaceHolder.text = DataManager.Instance.GetLocalString("Item Name");
        }

        // The InputField's placeholder graphic is cast to Text and given the same string.
        Text textforSetTextDirectly = (Text) inputItemName.placeholder;
        if (textforSetTextDirectly != null)
        {
            textforSetTextDirectly.text = textItemNamePlaceHolder.text;
        }
    }

    private void SetIcon(int iconID)
    {
        // The test reads iIconID before it is replaced, so the old icon's texture is destroyed
        // when its ID has seven or more digits and DataManager has not cached it.
        if( 7 <= itemMdl.iIconID.ToString().Length && imgIcon.texture != null && !DataManager.Instance.IsCachedIconTexture(imgIcon.texture) ) // 拾ってきたアイコンでキャッシュ外のテクスチャであれば破棄する
        {
            UnityEngine.Object.Destroy(imgIcon.texture);
        }
        itemMdl.iIconID = iconID;
        imgIcon.texture = DataManager.Instance.GetIconTextureWithID(itemMdl.iIconID);
    }

    private void SetItemName()
    {
        textItemName.gameObject.SetActive(true);
        textItemName.text = itemMdl.sItemName;
        // The placeholder shows only for a new item whose name is still empty.
        textItemNamePlaceHolder.gameObject.SetActive( isNewItem && itemMdl.sItemName == string.Empty );        
    }

    private void SetDateAreaValue()
    {
        textDateCapt.text = itemMdl.sDateLabel;

        // When GetDateShortFormat returns an empty string the field shows DF_NONE_DATE.
        string strDate = DataManager.Instance.GetDateShortFormat(itemMdl.iBaseDate);
        textBaseDate.text = ( strDate == string.Empty ? GlobalDefine.DF_NONE_DATE : strDate );
        strDate = DataManager.Instance.GetDateShortFormat(itemMdl.iAdvisoryDate);
        textAdvDate.text = ( strDate == string.Empty ? GlobalDefine.DF_NONE_DATE : strDate );
        strDate = DataManager.Instance.GetDateShortFormat(itemMdl.iWarningDate);
        textWarnDate.text = ( strDate == string.Empty ? GlobalDefine.DF_NONE_DATE : strDate );
    }
    private void SetCurrentAreaValue()
    {
        // The number of decimals comes from GetFormatByAfterDotLen applied to the step size
        // mIncrDecr, and the text then passes through ReplaceDecimalPoint.
        textCurrentValue.text = DataManager.Instance.ReplaceDecimalPoint(itemMdl.mNumberOfPieces.ToString( DataManager.GetFormatByAfterDotLen(itemMdl.mIncrDecr) ));
        textCurrentSuffix.text = itemMdl.sNumerative;
    }
    private void SetAttentionAreaValue()
    {
        textAdvValue.text = DataManager.Instance.ReplaceDecimalPoint(itemMdl.mAdvisoryNofPcs.ToString(DataManager.GetFormatByAfterDotLen(itemMdl.mIncrDecr), CultureInfo.InvariantCulture));
        // The mode index selects an entry of DF_MORE_FEWER_TEXTS, which is localized before
        // display.
        textAdvMode.text = DataManager.Instance.GetLocalString( GlobalDefine.DF_MORE_FEWER_TEXTS[itemMdl.iModeOfAdvisory] );
    }
    private void SetWarningAreaValue()
    {
        textWarnValue.text = DataManager.Instance.ReplaceDecimalPoint(itemMdl.mWarningNofPcs.ToString(DataManager.GetFormatByAfterDotLen(itemMdl.mIncrDecr), CultureInfo.InvariantCulture));
        textWarnMode.text = DataManager.Instance.GetLocalString( GlobalDefine.DF_MORE_FEWER_TEXTS[itemMdl.iModeOfWarning] );
    }

    public void OnFocusItemName()
    {
        // The name label and placeholder are hidden while the InputField, preloaded with the name,
        // is edited; SetItemName shows them again.
        inputItemName.text = itemMdl.sItemName;
        textItemName.gameObject.SetActive(false);
        textItemNamePlaceHolder.gameObject.SetActive(false);

        HideGroupTreeView();
    }

    public void EndEditItemName()
    {
        // Nothing is saved when the text is unchanged; otherwise the modify time is stamped, the
        // name is stored at once only in view mode, and it joins the name input history.
        if (itemMdl.sItemName != inputItemName.text)
        {
            itemMdl.sItemName = inputItemName.text;

            SetModifyDateTime();

            if ( ! IsDoneCancel() )
            {
                DataManager.Instance.UpdateItemName(itemMdl);
            }

            DataManager.Instance.InsertInputHistoryItemName( itemMdl.sItemName );

            EnableRevertButton(true);
        }
        SetItemName();
    }

    #endregion
    #region setButton

    public void OnClickBack()
    {
        Debug.Log("OnClickBack");
        Hide();
    }

    private void EnableRevertButton(bool isOn)
    {
        // Also sets flgEdited, so a recorded change reaches the hide callback as 1 unless Done
        // sets another value.
        flgEdited = isOn ? 1 : 0;

        // In new and edit modes Revert is hidden, so only the flag changes.
        if ( ! IsDoneCancel() )
        {
            btnRevert.interactable = isOn;
        }
    }

    public void OnClickRevert()
    {
        Debug.Log("OnClickRevert");

        // Restores the item and its three sub-lists through DataManager, then re-reads the item
        // through SelectItem.
        DataManager.Instance.RevertDataEditItem( itemMdl.iItemID );
        DataManager.Instance.RevertHistories( itemMdl.iItemID );
        DataManager.Instance.RevertPrices( itemMdl.iItemID );
        DataManager.Instance.RevertMemos( itemMdl.iItemID );
        DataManager.Instance.SelectItem(itemMdl);

        // Emptying the cached lists makes the list build query again, and ResetCurrentHistory
        // makes the next count change start a new history record.
        listHistModels.Clear();
        listPriceModels.Clear();
        listMemoModels.Clear();
        ResetCurrentHistory();

        SetContent();
    }

    public void OnClickCancel()
    {
        Debug.Log("OnClickCancel");

        if (itemMdl.isEditMode)
        {
            // Edit mode puts back the name, icon and parent saved by Show.
            itemMdl.sItemName = itemMdlTmp.sItemName;
            itemMdl.iIconID = itemMdlTmp.iIconID;
            itemMdl.iParentItemID = itemMdlTmp.iParentItemID;
        }
        else
        {
            // A new item has ID 0, so sub-info added while creating it was given item ID 0 through
            // SetDefaultValues; DeleteSubInfoItemID0 is called to remove it.
            DataManager.Instance.DeleteSubInfoItemID0();
        }

        Hide();
    }

    public void OnClickDone()
    {
        Debug.Log("OnClickDone");

        if( itemMdl.isEditMode )
        {
            // In edit mode nothing is written unless name, icon or parent differs from the
            // snapshot; a new parent sets flgEdited to 2, which is passed to UpdateNameIconGroup
            // as true.
            if( itemMdlTmp.sItemName != itemMdl.sItemName ||
                itemMdlTmp.iIconID != itemMdl.iIconID ||
                itemMdlTmp.iParentItemID != itemMdl.iParentItemID )
            {
                if( itemMdlTmp.iParentItemID != itemMdl.iParentItemID )
                {
                    flgEdited = 2;
                }
                else
                {
                    flgEdited = 1;
                }

                SetModifyDateTime();
                DataManager.Instance.UpdateNameIconGroup(itemMdl, flgEdited == 2);
            }
        }
        else
        {
            flgEdited = 1;
            // InsertItem's return value becomes the item ID, so itemMdl carries the new ID when
            // the hide callbacks run.
            itemMdl.iItemID = DataManager.Instance.InsertItem(itemMdl);
        }

        Hide();
    }

    public void OnClickIcon()
    {
        HideAdBanner();

        // New and edit modes open the icon picker directly; view mode first shows the icon popup,
        // whose change action leads to OnClickChangeIcon.
        if ( isNewItem || itemMdl.isEditMode ) // 新規、もしくは編集モードなら
        {
            ShowSelectIconScene();
            HideGroupTreeView();
        }
        else
        {
            popupIconView.ShowPopup(itemMdl, OnClickChangeIcon);
        }
    }
    private void OnClickChangeIcon()
    {
        // In view mode Show made no snapshot, so one is created to hold the icon before picking;
        // OnCalledSelectIconCanvasHide compares the picked icon with it.
        if(itemMdlTmp == null)
        {
            itemMdlTmp = new ItemModel();
        }

        itemMdlTmp.iIconID = itemMdl.iIconID;

        ShowSelectIconScene();
    }

    // 新規、もしくは編集モードなら true
    private bool IsDoneCancel()
    {
        return isNewItem || itemMdl.isEditMode;
    }
    #endregion
    #region HistoryDialog

    public void OnClickHistItemName()
    {
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.ITEM_NAME, CallbackInputHistoryItemNameChoose);
        HideAdBanner();
    }
    private void CallbackInputHistoryItemNameChoose(string s)
    {
        // The chosen entry goes through EndEditItemName, so it is saved exactly like typed text.
        inputItemName.text = s;
        EndEditItemName();
    }

    #endregion
    #region EntryDialog

    public void OnClickNumberArea(int crntAttnWarn)
    {
        Debug.Log("OnClickNumberArea");

        // Without a CanvasController no dialog opens, though the banner is still hidden.
        if (canvCtrl != null)
        {
            int iVal = 0; // クリックした項目により参照する値として使用
            int iType = 0;
            int iMode = 0;
            string sCapt = string.Empty;

            // 0 edits the current count, 1 the attention threshold and any other value the warning
            // threshold; only the thresholds pass a mode, a caption and iType -1.
            if (crntAttnWarn == 0 ) // 現在値
            {
                iVal = DataManager.GetValueInt100FromDecimal(itemMdl.mNumberOfPieces);
            }
            else if (crntAttnWarn == 1 ) // 注意
            {
                iVal = DataManager.GetValueInt100FromDecimal(itemMdl.mAdvisoryNofPcs);
                iType = -1; //下のほうが値が少ない
                iMode = itemMdl.iModeOfAdvisory;
                sCapt = DataManager.Instance.GetLocalString("Attention");
            }
            else // 警告
            {
                iVal = DataManager.GetValueInt100FromDecimal(itemMdl.mWarningNofPcs);
                iType = -1; //下のほうが値が少ない
                iMode = itemMdl.iModeOfWarning;
                sCapt = DataManager.Instance.GetLocalString("Warning");
            }

            Debug.Log("dNumberOfPieces:" + itemMdl.mNumberOfPieces + " iVal:" + iVal);

            NumberDialogModel dialogMdl = new NumberDialogModel();
            // The dialog range is symmetric, from -DF_MAXVALUE to DF_MAXVALUE.
            dialogMdl.mMax = GlobalDefine.DF_MAXVALUE;
            dialogMdl.mMin = -dialogMdl.mMax;
            dialogMdl.iValue = iVal;
            dialogMdl.sSuffix = itemMdl.sNumerative;
            dialogMdl.iIncrDecr = DataManager.GetValueInt100FromDecimal(itemMdl.mIncrDecr);
            dialogMdl.iType = iType;
            dialogMdl.iMode = iMode;
            dialogMdl.currentAttentionWarning = crntAttnWarn;
            dialogMdl.sCapt = sCapt;

            // Only the four fields the callback compares are copied, in the same converted units
            // the dialog receives.
            dialogMdlTmp.iValue = dialogMdl.iValue;
            dialogMdlTmp.sSuffix = dialogMdl.sSuffix;
            dialogMdlTmp.iIncrDecr = dialogMdl.iIncrDecr;
            dialogMdlTmp.iMode = dialogMdl.iMode;

            canvCtrl.ShowNumberInputDialog(dialogMdl, CallbackNumberDialogChoose, CallbackNumberDialogCancel);
        }
        HideAdBanner();
    }

    private void CallbackNumberDialogChoose(NumberDialogModel dialogMdl)
    {
        Debug.Log("CallbackNumberDialogChoose:" + dialogMdl.iValue);

        // If any of the four compared fields changed, the branch chosen by currentAttentionWarning
        // converts the values back to decimals and writes them to the item.
        if ( dialogMdlTmp.iValue != dialogMdl.iValue ||
             dialogMdlTmp.sSuffix != dialogMdl.sSuffix ||
             dialogMdlTmp.iIncrDecr != dialogMdl.iIncrDecr ||
             dialogMdlTmp.iMode != dialogMdl.iMode )  
        {
            EnableRevertButton(true);

            if (dialogMdl.currentAttentionWarning == 0 ) // 現在値
            {
                itemMdl.mNumberOfPieces = DataManager.GetValueDecimalFromInt100(dialogMdl.iValue);
                itemMdl.sNumerative = dialogMdl.sSuffix;
                itemMdl.mIncrDecr = DataManager.GetValueDecimalFromInt100(dialogMdl.iIncrDecr);

                SetCurrentAreaValue();

                SetModifyDateTime();

                if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
                {
                    // History is recorded only for count changes and only for an existing item,
                    // whose ID the record needs.
                    SetCurrentHistory();
                    DataManager.Instance.UpdateCurrentValues(itemMdl);
                }
            }
            else if (dialogMdl.currentAttentionWarning == 1 ) // 注意
            {
                itemMdl.mAdvisoryNofPcs = DataManager.GetValueDecimalFromInt100(dialogMdl.iValue);
                itemMdl.iModeOfAdvisory = dialogMdl.iMode;

                SetAttentionAreaValue();

                SetModifyDateTime();

                if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
                {
                    DataManager.Instance.UpdateAttentionValues(itemMdl);
                }
            }
            else // 警告
            {
                itemMdl.mWarningNofPcs = DataManager.GetValueDecimalFromInt100(dialogMdl.iValue);
                itemMdl.iModeOfWarning = dialogMdl.iMode;

                SetWarningAreaValue();

                SetModifyDateTime();

                if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
                {
                    DataManager.Instance.UpdateWarningValues(itemMdl);
                }
            }

            // The item's suffix is added to the suffix input history whichever area changed.
            DataManager.Instance.InsertInputHistorySuffix(itemMdl.sNumerative);

            // A count of zero may clear the dates; see ClearDateIfNumIsZero.
            ClearDateIfNumIsZero();
        }
    }
    private void CallbackNumberDialogCancel()
    {
        Debug.Log("CallbackNumberDialogCancel");
    }

    /// <summary>
    /// The new value is clamped by CheckMinMaxValueAndReturnValue. The step may be fractional, as
    /// mIncrDecr is decimal.
    /// </summary>
    public void OnClickCurrentPlus()
    {
        // Adds one step of mIncrDecr; for example a count of 3 with step 0.5 becomes 3.5 when
        // within range.
        itemMdl.mNumberOfPieces = DataManager.Instance.CheckMinMaxValueAndReturnValue(itemMdl.mNumberOfPieces, itemMdl.mIncrDecr);
        SetCurrentAreaValue();

        SetModifyDateTime();

        if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
        {
            SetCurrentHistory();
            DataManager.Instance.UpdateCurrentValues(itemMdl);
        }

        EnableRevertButton(true);

        // Only count changes can trigger the date clear; the threshold buttons never do.
        ClearDateIfNumIsZero();
    }
    public void OnClickCurrentMinus()
    {
        // Same path with the step negated: 3.5 with step 0.5 becomes 3.
        itemMdl.mNumberOfPieces = DataManager.Instance.CheckMinMaxValueAndReturnValue(itemMdl.mNumberOfPieces, - itemMdl.mIncrDecr);
        SetCurrentAreaValue();

        SetModifyDateTime();

        if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
        {
            SetCurrentHistory();
            DataManager.Instance.UpdateCurrentValues(itemMdl);
        }

        EnableRevertButton(true);

        ClearDateIfNumIsZero();
    }
    public void OnClickAttentionPlus()
    {
        // Threshold buttons change only the threshold and write no history record.
        itemMdl.mAdvisoryNofPcs = DataManager.Instance.CheckMinMaxValueAndReturnValue(itemMdl.mAdvisoryNofPcs, itemMdl.mIncrDecr);
        SetAttentionAreaValue();

        SetModifyDateTime();

        if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
        {
            DataManager.Instance.UpdateAttentionValues(itemMdl);
        }

        EnableRevertButton(true);
    }

    public void OnClickAttentionMinus()
    {
        itemMdl.mAdvisoryNofPcs = DataManager.Instance.CheckMinMaxValueAndReturnValue(itemMdl.mAdvisoryNofPcs, - itemMdl.mIncrDecr);
        SetAttentionAreaValue();

        SetModifyDateTime();

        if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
        {
            DataManager.Instance.UpdateAttentionValues(itemMdl);
        }

        EnableRevertButton(true);
    }

    public void OnClickWarningPlus()
    {
        itemMdl.mWarningNofPcs = DataManager.Instance.CheckMinMaxValueAndReturnValue(itemMdl.mWarningNofPcs, itemMdl.mIncrDecr);
        SetWarningAreaValue();

        SetModifyDateTime();

        if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
        {
            DataManager.Instance.UpdateWarningValues(itemMdl);
        }

        EnableRevertButton(true);
    }
    public void OnClickWarningMinus()
    {
        itemMdl.mWarningNofPcs = DataManager.Instance.CheckMinMaxValueAndReturnValue(itemMdl.mWarningNofPcs, - itemMdl.mIncrDecr);
        SetWarningAreaValue();

        SetModifyDateTime();

        if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
        {
            DataManager.Instance.UpdateWarningValues(itemMdl);
        }

        EnableRevertButton(true);
    }

    private void SetCurrentHistory()
    {
        bool isNewRow = false;

        // The first count change of the session creates the record; later ones rewrite the same
        // record until ResetCurrentHistory.
        if ( histMdlCurrent == null )
        {
            histMdlCurrent = new HistModel();
            histMdlCurrent.SetDefaultValues( itemMdl.iItemID );

            isNewRow = true;
        }

        histMdlCurrent.sHistNofPics = DataManager.Instance.ReplaceDecimalPoint(itemMdl.mNumberOfPieces.ToString(DataManager.GetFormatByAfterDotLen(itemMdl.mIncrDecr), CultureInfo.InvariantCulture));
        // The difference is against the count when the panel was shown, not the previous step:
        // shown with 10 and changed to 11 then 12, the single record ends with 12 and a difference
        // of 2.
        decimal dIncDec = (itemMdl.mNumberOfPieces - mNumberOfPiecesTmp);
        histMdlCurrent.sHistIncDec = DataManager.Instance.ReplaceDecimalPoint(dIncDec.ToString(DataManager.GetFormatByAfterDotLen(itemMdl.mIncrDecr), CultureInfo.InvariantCulture));
        // The record's date and time are refreshed on every change.
        AppManager.Instance.GetNowYYYYMMDDtimeHHMM( out histMdlCurrent.iHistDate, out histMdlCurrent.iHistTime  );

        if( isNewRow ) // 常に新規登録になる
        {
            // With the history tab shown, a row is added directly; otherwise the cached list is
            // emptied so the next visit reloads it including the new record.
            if( segmentSubInfo.selectedIndex == 0 ) // 履歴一覧が表示されているなら
            {
                GameObject objRow = Instantiate(prefabHistoryItemRow, tfListContent);
                histRowCurrent = objRow.GetComponent<HistoryItemRow>();
                objRow.name = histMdlCurrent.iHistID.ToString();
                histRowCurrent.SetValues(histMdlCurrent, CallbackOnClickHistItem);
                if (isListEditMode) // 編集モードなら
                {
                    histRowCurrent.SetEditMode(true);
                }

                listHistModels.Add( histMdlCurrent );
            }
            else // 履歴一覧が表示されていなければ
            {
                listHistModels.Clear();
            }

            // The insert returns the new ID, kept in histIDCurrent so SetListHistory can relink
            // the record and row after a reload.
            histIDCurrent = DataManager.Instance.InsertHistory(histMdlCurrent);
            histMdlCurrent.iHistID = histIDCurrent;
            histMdlCurrent.flgNew = false;

            // -1 makes the delayed scroll go to the bottom so the new row is visible.
            scrollPosYHist = -1f;
            StartCoroutine( ScrollBottomDelay(scrollPosYHist) );
        }
        else
        {
            DataManager.Instance.UpdateHistory(histMdlCurrent);
        }

        // After a tab switch the row may have been destroyed; Unity's null comparison is true for
        // destroyed objects, so it is skipped then.
        if( histRowCurrent != null && histRowCurrent.transform != null )
        {
            histRowCurrent.SetContent();
        }
    }
    private void ResetCurrentHistory()
    {
        histIDCurrent = 0;
        histMdlCurrent = null;
    }

    #endregion
    #region DateEntryPopup

    public void OnClickDateArea()
    {
        Debug.Log("OnClickDateArea");

        ShowDateEntryPopup();
    }
    private void ShowDateEntryPopup()
    {
        Debug.Log("ShowDateEntryPopup():");

        objDateEntryPopup.SetActive(true);

        inputDateCapt.text = itemMdl.sDateLabel;

        // The dates are copied into the working fields so the popup edits copies; each toggle
        // starts on when its date formats to a non-empty string.
        tmpBaseDateYMD = itemMdl.iBaseDate;
        string strDate = DataManager.Instance.GetDateShortFormat(tmpBaseDateYMD);
        textDateBaseDate.text = ( strDate == string.Empty ? GlobalDefine.DF_NONE_DATE : strDate );
        btnOnOffBaseDate.SetState( strDate != string.Empty, true);

        tmpAdvDateYMD = itemMdl.iAdvisoryDate;
        strDate = DataManager.Instance.GetDateShortFormat(tmpAdvDateYMD);
        textDateAdvDate.text = ( strDate == string.Empty ? GlobalDefine.DF_NONE_DATE : strDate );
        btnOnOffAdvDate.SetState( strDate != string.Empty, true);

        tmpWarnDateYMD = itemMdl.iWarningDate;
        strDate = DataManager.Instance.GetDateShortFormat(tmpWarnDateYMD);
        textDateWarnDate.text = ( strDate == string.Empty ? GlobalDefine.DF_NONE_DATE : strDate );
        btnOnOffWarnDate.SetState( strDate != string.Empty, true);

        // All three date buttons start unhighlighted.
        SetNormalColorButtonForPop();

        // The background fades in from 0 and takes input at once.
        canvDateEntryPopupBG.alpha = 0f;
        canvDateEntryPopupBG.interactable = true;
        canvDateEntryPopupBG.blocksRaycasts = true;

        LeanTween.alphaCanvas(canvDateEntryPopupBG, 1f, GlobalDefine.DF_ANITIME_DIALOG_SHOW );

        HideAdBanner();
    }

    private void HideDateEntryPopup(bool withAnime = false)
    {
        // With animation the popup stays active and accepts input until the fade ends.
        if( withAnime )
        {
            LeanTween.alphaCanvas(canvDateEntryPopupBG, 0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE ).setOnComplete(
                () =>
                {
                    canvDateEntryPopupBG.interactable = false;
                    canvDateEntryPopupBG.blocksRaycasts = false;

                    objDateEntryPopup.SetActive(false);
                }
            );
        }
        else
        {
            canvDateEntryPopupBG.interactable = false;
            canvDateEntryPopupBG.blocksRaycasts = false;

            objDateEntryPopup.SetActive(false);
        }
    }

    public void OnClickDateEntryOK()
    {
        // Revert is enabled when a stored date is switched off, a date differs from its working
        // copy, or the label changed.
        if( (itemMdl.iBaseDate != 0 && ! btnOnOffBaseDate.isOn) ||
            (itemMdl.iBaseDate != tmpBaseDateYMD) ||
            (itemMdl.iAdvisoryDate != 0 && ! btnOnOffAdvDate.isOn) ||
            (itemMdl.iAdvisoryDate != tmpAdvDateYMD) ||
            (itemMdl.iWarningDate != 0 && ! btnOnOffWarnDate.isOn) ||
            (itemMdl.iWarningDate != tmpWarnDateYMD) ||
            (itemMdl.sDateLabel != inputDateCapt.text ) )
        {
            EnableRevertButton(true);
        }

        itemMdl.iBaseDate = btnOnOffBaseDate.isOn ? tmpBaseDateYMD : 0;
        itemMdl.iAdvisoryDate = btnOnOffAdvDate.isOn ? tmpAdvDateYMD : 0;
        itemMdl.iWarningDate = btnOnOffWarnDate.isOn ? tmpWarnDateYMD : 0;
        itemMdl.sDateLabel = inputDateCapt.text;

        SetDateAreaValue();

        SetModifyDateTime();

        if ( ! isNewItem ) // 新規作成でない時だけＤＢ更新できる
        {
            DataManager.Instance.UpdateDateValues(itemMdl);
        }

        // The label joins the date-label input history even when unchanged.
        DataManager.Instance.InsertInputHistoryDateLabel( itemMdl.sDateLabel );

        HideDateEntryPopup(true);
        // The calendar may still be open from a toggle, so it is closed too.
        canvCtrl.HideCalenderDialog();
    }

    public void OnClickDateEntryCancel()
    {
        HideDateEntryPopup(true);
        canvCtrl.HideCalenderDialog();
    }

    private void CallbackOnOffBaseDate(bool isOn)
    {
        // Turning a toggle on selects its date for the calendar, fills an unset date with today,
        // opens the calendar on it and highlights its button. Turning it off only shows the none
        // text and closes the calendar; OK then stores 0.
        SetNormalColorButtonForPop();
        if ( isOn )
        {
            selectedDateArea = 0;

            if( tmpBaseDateYMD == 0 ) // 未設定の場合は本日
            {
                SetToday(out tmpBaseDateYMD);
            }
            canvCtrl.ShowCalenderDialog(tmpBaseDateYMD, CallbackDayChoose);
            textDateBaseDate.text = DataManager.Instance.GetDateShortFormat(tmpBaseDateYMD);
            imgBtnBaseDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPopSelected);

            // Choosing a base date may also set the other two dates; see
            // CopyBaseDateToAdvWarnDate.
            CopyBaseDateToAdvWarnDate();
        }
        else
        {
            textDateBaseDate.text = GlobalDefine.DF_NONE_DATE;
            canvCtrl.HideCalenderDialog();
        }
    }
    private void CallbackOnOffAdvDate(bool isOn)
    {
        SetNormalColorButtonForPop();
        if ( isOn )
        {
            selectedDateArea = 1;
            if( tmpAdvDateYMD == 0 ) // 未設定の場合は本日
            {
                SetToday(out tmpAdvDateYMD);
            }
            canvCtrl.ShowCalenderDialog(tmpAdvDateYMD, CallbackDayChoose);
            textDateAdvDate.text = DataManager.Instance.GetDateShortFormat(tmpAdvDateYMD);
            imgBtnAdvDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPopSelected);
        }
        else
        {
            textDateAdvDate.text = GlobalDefine.DF_NONE_DATE;
            canvCtrl.HideCalenderDialog();
        }
    }
    private void CallbackOnOffWarnDate(bool isOn)
    {
        SetNormalColorButtonForPop();
        if ( isOn )
        {
            selectedDateArea = 2;
            if( tmpWarnDateYMD == 0 ) // 未設定の場合は本日
            {
                SetToday(out tmpWarnDateYMD);
            }
            canvCtrl.ShowCalenderDialog(tmpWarnDateYMD, CallbackDayChoose);
            textDateWarnDate.text = DataManager.Instance.GetDateShortFormat(tmpWarnDateYMD);
            imgBtnWarnDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPopSelected);
        }
        else
        {
            textDateWarnDate.text = GlobalDefine.DF_NONE_DATE;
            canvCtrl.HideCalenderDialog();
        }
    }

    public void OnClickBaseDateButton()
    {
        // Tapping a date turns its toggle on and opens the calendar the same way as the toggle
        // itself.
        btnOnOffBaseDate.SetState(true, true);
        CallbackOnOffBaseDate(true);
    }
    public void OnClickAdvDateButton()
    {
        btnOnOffAdvDate.SetState(true, true);
        CallbackOnOffAdvDate(true);
    }
    public void OnClickWarnDateButton()
    {
        btnOnOffWarnDate.SetState(true, true);
        CallbackOnOffWarnDate(true);
    }

    private void SetNormalColorButtonForPop()
    {
        imgBtnBaseDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
        imgBtnAdvDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
        imgBtnWarnDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
    }

    public void OnClickHistDateLabel()
    {
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.DATE_LABEL, CallbackInputHistoryDateLabelChoose);
    }
    private void CallbackInputHistoryDateLabelChoose(string s)
    {
        // Only the popup's field changes; the label is saved when OK is pressed.
        inputDateCapt.text = s;
    }

    private void CallbackDayChoose(int ymd)
    {
        // The chosen day goes to the date selected by the last toggle, and switches that toggle
        // on.
        if (selectedDateArea == 0)
        {
            tmpBaseDateYMD = ymd;
            textDateBaseDate.text = DataManager.Instance.GetDateShortFormat(tmpBaseDateYMD);
            btnOnOffBaseDate.SetState(true, true);

            CopyBaseDateToAdvWarnDate();
        }
        else if (selectedDateArea == 1)
        {
            tmpAdvDateYMD = ymd;
            textDateAdvDate.text = DataManager.Instance.GetDateShortFormat(tmpAdvDateYMD);
            btnOnOffAdvDate.SetState(true, true);
        }
        else if (selectedDateArea == 2)
        {
            tmpWarnDateYMD = ymd;
            textDateWarnDate.text = DataManager.Instance.GetDateShortFormat(tmpWarnDateYMD);
            btnOnOffWarnDate.SetState(true, true);
        }
    }

    private void SetToday(out int ymd)
    {
        ymd = AppManager.Instance.GetNowYYYYMMDD();
    }

    private void CopyBaseDateToAdvWarnDate()
    {
        // With the isCopyDate setting, the advisory and warning dates take the base date and their
        // toggles turn on; without it they are untouched.
        if( SettingData.Instance.isCopyDate )
        {
            tmpAdvDateYMD = tmpBaseDateYMD;
            textDateAdvDate.text = DataManager.Instance.GetDateShortFormat(tmpAdvDateYMD);
            btnOnOffAdvDate.SetState(true, true);

            tmpWarnDateYMD = tmpBaseDateYMD;
            textDateWarnDate.text = DataManager.Instance.GetDateShortFormat(tmpWarnDateYMD);
            btnOnOffWarnDate.SetState(true, true);
        }
    }

    private void ClearDateIfNumIsZero()
    {
        // Clears all three dates only when the isClearDate setting is on, the item already exists
        // and the count is exactly 0; the change is written to DataManager at once.
        if( SettingData.Instance.isClearDate &&
            ! isNewItem &&
            itemMdl.mNumberOfPieces == 0 )
        {
            itemMdl.iBaseDate = 0;
            itemMdl.iAdvisoryDate = 0;
            itemMdl.iWarningDate = 0;

            SetDateAreaValue();

            SetModifyDateTime();

            DataManager.Instance.UpdateDateValues(itemMdl);
        }
    }

    #endregion
    #region Date

    // 更新日時を設定
    private void SetModifyDateTime()
    {
        // Writes the current date and time into the model's modify fields; every recorded change
        // calls this before saving.
        AppManager.Instance.GetNowYYYYMMDDtimeHHMMSS( out itemMdl.iModifyDate, out itemMdl.iModifyTime  );
    }

    #endregion
    #region SelectIconScene

    private void ShowSelectIconScene()
    {
        // Input stays blocked until OnCalledSelectIconCanvasHide; the scene loads additively and
        // the callback receives its root object.
        canvInputItem.GetComponent<GraphicRaycaster>().enabled = false;

        AppManager.Instance.LoadSceneAdditive("SelectIconScene", CallbackSelectIconSceneLoaded);
    }
    private void CallbackSelectIconSceneLoaded(GameObject objRoot)
    {
        Debug.Log("CallbackSelectIconSceneLoaded:" + objRoot.name);

        SelectIconController ctrl = objRoot.GetComponent<SelectIconController>();
        // The picker calls back three times: when shown, when hiding starts with the chosen ID,
        // and when hidden.
        ctrl.Show(itemMdl.iIconID, OnCompleteSelectIconCanvasShown, OnCalledSelectIconCanvasHide, OnCompleteSelectIconCanvasHidden);
    }
    private void OnCompleteSelectIconCanvasShown()
    {
        // This canvas is switched off while the picker covers it.
        canvInputItem.GetComponent<Canvas>().enabled = false;
    }
    private void OnCalledSelectIconCanvasHide(int selectedIconID)
    {
        canvInputItem.GetComponent<Canvas>().enabled = true;
        canvInputItem.GetComponent<GraphicRaycaster>().enabled = true;

        // Only a positive ID counts as a selection; any other value leaves the icon unchanged.
        if( 0 < selectedIconID)
        {
            bool isNeedReload = false;

            // Only view mode stores the icon at once, and only when it differs from the icon saved
            // in OnClickChangeIcon; new and edit modes leave it for Done.
            if( ! IsDoneCancel() &&
                selectedIconID != itemMdlTmp.iIconID )
            {
                isNeedReload = true;
            }

            SetIcon(selectedIconID);

            if( isNeedReload )
            {
                SetModifyDateTime();
                DataManager.Instance.UpdateNameIconGroup(itemMdl, false);
                EnableRevertButton(true);
            }
        }
    }

    private void OnCompleteSelectIconCanvasHidden()
    {
        // The scene is unloaded only after its hide animation ends.
        AppManager.Instance.UnloadSceneAdditived("SelectIconScene");
    }

    #endregion
    #region List SubInfo

    public void OnClickSubInfoPlus()
    {
        // A blank model tied to the current item ID opens the entry popup of the selected tab; for
        // a new item that ID is 0. History entries also get the step size.
        switch((GlobalDefine.SubInfo)segmentSubInfo.selectedIndex)
        {
            case GlobalDefine.SubInfo.History:
            {
                HistModel histMdl = new HistModel();
                histMdl.SetDefaultValues( itemMdl.iItemID );
                popupHistEntry.ShowPopup(histMdl, CallbackPopupOKHist, CallbackPopupCancelHist, canvCtrl, itemMdl.mIncrDecr );
                break;
            }
            case GlobalDefine.SubInfo.Price:
            {
                PriceModel priceMdl = new PriceModel();
                priceMdl.SetDefaultValues( itemMdl.iItemID );
                popupPriceEntry.ShowPopup(priceMdl, CallbackPopupOKPrice, CallbackPopupCancelPrice, canvCtrl );
                break;
            }
            case GlobalDefine.SubInfo.Memo:
            {
                MemoModel memoMdl = new MemoModel();
                memoMdl.SetDefaultValues( itemMdl.iItemID );
                popupMemoEntry.ShowPopup(memoMdl, CallbackPopupOKMemo, CallbackPopupCancelMemo, canvCtrl );
                break;
            }
        }
        HideAdBanner();
    }

    public void OnClickSubInfoEdit()
    {
        ChangeSubInfoEditMode(true);
        // isListEdited starts false, and SetListEdited sets it when a row is moved.
        isListEdited = false;

        // Rows present now switch to edit mode.
        BaseItemRow[] rows = tfListContent.GetComponentsInChildren<BaseItemRow>();
        foreach( BaseItemRow row in rows )
        {
            row.SetEditMode(true);
        }

        switch((GlobalDefine.SubInfo)segmentSubInfo.selectedIndex)
        {
            case GlobalDefine.SubInfo.History:
            {
                // "Show all" is offered only when the limited query came back with more than 30
                // rows. The comparison is against GlobalDefine.DF_HIST_LIST_LIMIT, which holds 30.
                objShowAll.SetActive( isHistShowAll == false && GlobalDefine.DF_HIST_LIST_LIMIT < listHistModels.Count );
                break;
            }
            case GlobalDefine.SubInfo.Price:
            {
                objShowAll.SetActive( isPriceShowAll == false && GlobalDefine.DF_PRICE_LIST_LIMIT < listPriceModels.Count );
                break;
            }
            case GlobalDefine.SubInfo.Memo:
            {
                objShowAll.SetActive( isMemoShowAll == false && GlobalDefine.DF_MEMO_LIST_LIMIT < listMemoModels.Count );
                break;
            }
        }
        HideAdBanner();
    }

    public void OnClickSubInfoEditDone()
    {
        ChangeSubInfoEditMode(false);

        // Picks the order base of the shown list; History is the default.
        int orderBase = orderBaseHist;
        switch((GlobalDefine.SubInfo)segmentSubInfo.selectedIndex)
        {
            case GlobalDefine.SubInfo.Price:
            {
                orderBase = orderBasePrice;
                break;
            }
            case GlobalDefine.SubInfo.Memo:
            {
                orderBase = orderBaseMemo;
                break;
            }
        }

        // With edits, each row's new order is the base plus its position: a base of 40 gives the
        // third row order 42.
        BaseItemRow[] rows = tfListContent.GetComponentsInChildren<BaseItemRow>();
        foreach( BaseItemRow row in rows )
        {
            row.SetEditMode(false);

            if( isListEdited ) // リストに編集があれば
            {
                row.SetNewOrder(orderBase + row.transform.GetSiblingIndex());
            }
        }

        // The whole cached list is passed to the matching UpdateOrderAndDelete call, then Revert
        // is enabled.
        if( isListEdited ) // リストに編集があれば
        {
            switch((GlobalDefine.SubInfo)segmentSubInfo.selectedIndex)
            {
                case GlobalDefine.SubInfo.History:
                {
                    DataManager.Instance.UpdateHistoriesOrderAndDelete( listHistModels );
                    break;
                }
                case GlobalDefine.SubInfo.Price:
                {
                    DataManager.Instance.UpdatePricesOrderAndDelete( listPriceModels );
                    break;
                }
                case GlobalDefine.SubInfo.Memo:
                {
                    DataManager.Instance.UpdateMemosOrderAndDelete( listMemoModels );
                    break;
                }
            }
            EnableRevertButton(true);
        }
    }

    public void OnClickSubInfoShowAll()
    {
        switch((GlobalDefine.SubInfo)segmentSubInfo.selectedIndex)
        {
            case GlobalDefine.SubInfo.History:
            {
                // Edit mode ends first, saving any reordering, and the list is cleared so the
                // rebuild queries without the limit.
                OnClickSubInfoEditDone();
                isHistShowAll = true;
                listHistModels.Clear();
                SetListHistory();
                break;
            }
            case GlobalDefine.SubInfo.Price:
            {
                OnClickSubInfoEditDone();
                isPriceShowAll = true;
                listPriceModels.Clear();
                SetListPrice();
                break;
            }
            case GlobalDefine.SubInfo.Memo:
            {
                OnClickSubInfoEditDone();
                isMemoShowAll = true;
                listMemoModels.Clear();
                SetListMemo();
                break;
            }
        }

        HideAdBanner();
    }

    private void CallbackSegSubInfo(int n)
    {
        Debug.Log("CallbackSegSubInfo:" + n);

        if( rectListContent != null )
        {
            // The setting still holds the previous tab here, so the position saved belongs to the
            // list being left; the new tab is stored only at the end.
            switch((GlobalDefine.SubInfo)SettingData.Instance.lastSelectedSubInfo)
            {
                case GlobalDefine.SubInfo.History:
                {
                    scrollPosYHist = rectListContent.anchoredPosition.y;
                    break;
                }
                case GlobalDefine.SubInfo.Price:
                {
                    scrollPosYPrice = rectListContent.anchoredPosition.y;
                    break;
                }

                case GlobalDefine.SubInfo.Memo:
                {
                    scrollPosYMemo = rectListContent.anchoredPosition.y;
                    break;
                }
            }
        }
        
        switch((GlobalDefine.SubInfo)n)
        {
            case GlobalDefine.SubInfo.History:
            {
                SetListHistory();
                break;
            }
            case GlobalDefine.SubInfo.Price:
            {
                SetListPrice();
                break;
            }
            case GlobalDefine.SubInfo.Memo:
            {
                SetListMemo();
                break;
            }
        }

        SettingData.Instance.SetAndSaveKeyLastSelectedSubInfo(n);

        // Show all stays hidden until edit mode is entered.
        objShowAll.SetActive(false);
    }
    
    private void ChangeSubInfoEditMode( bool isEditOn )
    {
        isListEditMode = isEditOn;
        if( isListEditMode )
        {
            // While editing, the tabs, Add button and slide-back are disabled; leaving edit mode
            // enables slide-back again only in view mode.
            segmentSubInfo.SetSegmentInteractable(false);
            btnSubInfoEdit.gameObject.SetActive(false);
            btnSubInfoEditDone.gameObject.SetActive(true);
            btnSubInfoAdd.interactable = false;
            slideGrip.gameObject.SetActive(false);
        }
        else
        {
            segmentSubInfo.SetSegmentInteractable(true);
            btnSubInfoEdit.gameObject.SetActive(true);
            btnSubInfoEditDone.gameObject.SetActive(false);
            btnSubInfoAdd.interactable = true;
            objShowAll.SetActive(false);
            if( ! IsDoneCancel() )
            {
                slideGrip.gameObject.SetActive(true);
            }
        }
    }

    private void SetListHistory()
    {
        // Destroy takes effect at the end of the frame, so the old rows still exist while the new
        // ones are created after them.
        ClearList();

        // An empty cache means a query, limited unless show-all was chosen; orderBaseHist stays -1
        // until the loop meets the first shown row.
        if( listHistModels.Count == 0 ) // 初回なら
        {
            orderBaseHist = -1;
            listHistModels = DataManager.Instance.SelectHistories(itemMdl.iItemID, ! isHistShowAll);
        }

        // In the limited view, when the query returns more than DF_HIST_LIST_LIMIT (30) rows, the
        // first one is skipped. The extra row tells the code there is more to show without showing
        // it.
        bool isSkipFirstRow = ! isHistShowAll && GlobalDefine.DF_HIST_LIST_LIMIT < listHistModels.Count;

        foreach( HistModel histMdl in listHistModels )
        {
            if( isSkipFirstRow )
            {
                isSkipFirstRow = false;
                continue;
            }

            GameObject obj = Instantiate(prefabHistoryItemRow, tfListContent);
            HistoryItemRow row = obj.GetComponent<HistoryItemRow>();
            obj.name = histMdl.iHistID.ToString();
            row.SetValues(histMdl, CallbackOnClickHistItem);

            // When the reloaded list contains this session's history record, the current record
            // and row point at the reloaded ones so later count changes update them.
            if( histMdl.iHistID == histIDCurrent )
            {
                Debug.Log("histIDCurrenthistIDCurrenthistIDCurrenthistIDCurrenthistIDCurrent:" + histIDCurrent);
                histMdlCurrent = histMdl;
                histRowCurrent = row;
            }

            if( orderBaseHist == -1 )
            {
                orderBaseHist = histMdl.iHistOrder;
            }
        }

        // Scrolls once the viewport size settles: to the saved position, or to the bottom when
        // none is saved.
        StartCoroutine( ScrollBottomDelay(scrollPosYHist) );
    }

    private void SetListPrice()
    {
        ClearList();

        if( listPriceModels.Count == 0 ) // 初回なら
        {
            orderBasePrice = -1;
            listPriceModels = DataManager.Instance.SelectPrices(itemMdl.iItemID, ! isPriceShowAll);
        }

        bool isSkipFirstRow = ! isPriceShowAll && GlobalDefine.DF_PRICE_LIST_LIMIT < listPriceModels.Count;

        foreach( PriceModel priceMdl in listPriceModels )
        {
            if( isSkipFirstRow )
            {
                isSkipFirstRow = false;
                continue;
            }

            GameObject obj = Instantiate(prefabPriceItemRow, tfListContent);
            PriceItemRow row = obj.GetComponent<PriceItemRow>();
            obj.name = priceMdl.iPriceID.ToString();
            row.SetValues(priceMdl, CallbackOnClickPriceItem);

            if( orderBasePrice == -1 )
            {
                orderBasePrice = priceMdl.iPriceOrder;
            }
        }

        // Restores the saved position once the viewport size settles.
        ScrollDelay(scrollPosYPrice);
    }

    private void SetListMemo()
    {
        ClearList();

        if( listMemoModels.Count == 0 ) // 初回なら
        {
            orderBaseMemo = -1;
            listMemoModels = DataManager.Instance.SelectMemos(itemMdl.iItemID, ! isMemoShowAll);
        }

        bool isSkipFirstRow = ! isMemoShowAll && GlobalDefine.DF_MEMO_LIST_LIMIT < listMemoModels.Count;

        foreach( MemoModel memoMdl in listMemoModels )
        {
            if( isSkipFirstRow )
            {
                isSkipFirstRow = false;
                continue;
            }

            GameObject obj = Instantiate(prefabMemoItemRow, tfListContent);
            MemoItemRow row = obj.GetComponent<MemoItemRow>();
            obj.name = memoMdl.iMemoID.ToString();
            row.SetValues(memoMdl, CallbackOnClickMemoItem);

            if( orderBaseMemo == -1 )
            {
                orderBaseMemo = memoMdl.iMemoOrder;
            }
        }

        ScrollDelay(scrollPosYMemo);
    }

    private void ClearList()
    {
        foreach (Transform childTransform in tfListContent)
        {
            Destroy(childTransform.gameObject);
        }
    }

    #endregion
    #region HistGroup

    private void ClearSelectedCellAll()
    {
        // Only the history selection is cleared.
        if (selectedHistItemRow != null)
        {
            selectedHistItemRow.SetCellSelected(false);
            selectedHistItemRow = null;
        }
    }

    private void CallbackOnClickHistItem(HistoryItemRow row)
    {
        // Clears the highlight on the previously selected row and remembers the new one; a tap
        // opens the entry popup only in list edit mode.
        if (selectedHistItemRow != null)
        {
            selectedHistItemRow.SetCellSelected(false);
        }

        selectedHistItemRow = row;

        if (isListEditMode) 
        {
            Debug.Log("ShowPopup Hist");
            popupHistEntry.ShowPopup(row.histMdl, CallbackPopupOKHist, CallbackPopupCancelHist, canvCtrl, itemMdl.mIncrDecr );
        }
    }
    
    private void CallbackPopupOKHist(HistModel histMdl, bool isValueEdited)
    {
        // A new record is inserted and the whole list reloaded; an existing one is updated only
        // when the popup reports edited values, and then only the tapped row refreshes.
        if( histMdl.flgNew ) // 新規
        {
            DataManager.Instance.InsertHistory(histMdl);
            listHistModels.Clear();
            SetListHistory();

            EnableRevertButton(true);
        }
        else // 継続
        {
            if (isValueEdited) 
            {
                DataManager.Instance.UpdateHistory(histMdl);
                // selectedHistItemRow is the row tapped to open this popup.
                selectedHistItemRow.SetContent();

                EnableRevertButton(true);
            }
        }
    }
    private void CallbackPopupCancelHist()
    {

    }

    private void CallbackOnClickPriceItem(PriceItemRow row)
    {
        if( selectedPriceItemRow != null )
        {
            selectedPriceItemRow.SetCellSelected(false);
        }

        selectedPriceItemRow = row;

        if( isListEditMode )
        {
            Debug.Log("ShowPopup Price");
            popupPriceEntry.ShowPopup(row.priceMdl, CallbackPopupOKPrice, CallbackPopupCancelPrice, canvCtrl );
        }
    }
    
    private void CallbackPopupOKPrice(PriceModel priceMdl, bool isValueEdited)
    {
        if( priceMdl.flgNew ) // 新規
        {
            DataManager.Instance.InsertPrice(priceMdl);
            listPriceModels.Clear();
            SetListPrice();

            EnableRevertButton(true);
        }
        else // 継続
        {
            if (isValueEdited)
            {
                DataManager.Instance.UpdatePrice(priceMdl);
                selectedPriceItemRow.SetContent();

                EnableRevertButton(true);
            }
        }
    }
    private void CallbackPopupCancelPrice()
    {

    }

    private void CallbackOnClickMemoItem(MemoItemRow row)
    {
        if( selectedMemoItemRow != null )
        {
            selectedMemoItemRow.SetCellSelected(false);
        }

        selectedMemoItemRow = row;

        if( isListEditMode )
        {
            Debug.Log("ShowPopup Memo");
            popupMemoEntry.ShowPopup(row.memoMdl, CallbackPopupOKMemo, CallbackPopupCancelMemo, canvCtrl );
        }
    }
    private void CallbackPopupOKMemo(MemoModel memoMdl, bool isValueEdited)
    {
        if( memoMdl.flgNew ) // 新規
        {
            DataManager.Instance.InsertMemo(memoMdl);
            listMemoModels.Clear();
            SetListMemo();

            EnableRevertButton(true);
        }
        else // 継続
        {
            if (isValueEdited)
            {
                DataManager.Instance.UpdateMemo(memoMdl);
                selectedMemoItemRow.SetContent();

                EnableRevertButton(true);
            }
        }
    }
    private void CallbackPopupCancelMemo()
    {

    }
    #endregion
    #region GripObjects

    public void OnPotentialDragInScrollView()
    {
        Debug.Log("OnPotentialDragInScrollView");

        //削除確認モードで、ドラッグのイベントが来たら、削除確認モードを解除する
        if (targetDelConfirmRow != null) 
        {
            // A drag in the list ends delete-confirm mode after waitTimeEndDelConfirm (0.3
            // seconds), unless SetOffFlagEndDelConfirm clears the flag first.
            flagEndDelConfirmDelay = true;
            LeanTween.delayedCall(waitTimeEndDelConfirm, () => 
            {
                if(flagEndDelConfirmDelay)
                {
                    targetDelConfirmRow.EndDelConfirm(true);
                    flagEndDelConfirmDelay = false;
                    targetDelConfirmRow = null;
                }
            });
        }
    }

    public void OnBeginDragInScrollView()
    {
        Debug.Log("OnBeginDragInScrollView");
        if (isListGripMode)
        {
            // In grip mode the scroll view's drag events are passed to the dragged row's grip.
            GripEventRecver grip = rectDragItem.GetComponentInChildren<GripEventRecver>();
            grip.SetDragingFlag();
        }
    }
    public void OnEndDragInScrollView()
    {
        Debug.Log("OnEndDragInScrollView");
        if (isListGripMode)
        {
            GripEventRecver grip = rectDragItem.GetComponentInChildren<GripEventRecver>();
            grip.OnPointerUpInScroll();
        }
    }

    public void OnDragInScrollView(BaseEventData baseEventData)
    {
        if( isListGripMode ) // ドラッググリップが効いている場合
        {
            // The pointer is converted into the content's local space; the dragged row follows its
            // y, the other rows shift as needed, and the pointer's place in the viewport sets
            // auto-scroll.
            Vector2 localMousePosInRect = tfListContent.InverseTransformPoint(((PointerEventData)baseEventData).position);
            Vector2 pointerPosDrag = rectDragItem.anchoredPosition;
            pointerPosDrag.y = localMousePosInRect.y;
            rectDragItem.anchoredPosition = pointerPosDrag;

            CheckAndMoveItems(localMousePosInRect.y);

            Vector2 localMousePosInViewPort = rectScrollViewPort.transform.InverseTransformPoint(((PointerEventData)baseEventData).position);
            CheckScroll(localMousePosInViewPort.y);
        }
    }

    public void SetDelConfirmModeRow(BaseItemRow row)
    {
        // At most one row is in delete-confirm mode: the previous one is ended with false and any
        // pending delayed end is cancelled.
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

    public void SetGripMode(bool isOn, RectTransform rectTarget, int sibIdx)
    {
        isListGripMode = isOn;
        VerticalLayoutGroup vLayoutGrp = tfListContent.GetComponent<VerticalLayoutGroup>();

        if ( isListGripMode )
        {
            // Scrolling and the layout group are off so rows can be placed by hand while the drag
            // lasts.
            scrollRect.vertical = false;
            vLayoutGrp.enabled = false;

            rectDragItem = rectTarget;
            yPosTmp = rectDragItem.anchoredPosition.y;
            ySizeTmp = rectDragItem.rect.size.y;
            prevTargetIndex = sibIdx;

            BaseItemRow[] rows = tfListContent.GetComponentsInChildren<BaseItemRow>();
            if( rows.Length == 0)
            {
                y0IdxPos = 0;
            }
            else
            {
                // GetComponentInChildren also returns the row's own RectTransform; its anchored y
                // plus half a row height is taken as the top edge of slot 0.
                y0IdxPos = rows[0].GetComponentInChildren<RectTransform>().anchoredPosition.y + ySizeTmp * 0.5f;
            }

            Debug.Log("yPosTmp:" + yPosTmp + " ySizeTmp:" + ySizeTmp + " y0IdxPos:" + y0IdxPos);

            // The dragged row becomes the last child so it draws above the others; rows after its
            // old place now sit one index lower than their slot.
            rectDragItem.SetSiblingIndex(rows.Length);

            scrollDirectionAndVolume = 0;
            // Scroll limit for the auto-scroll coroutine: content height minus viewport height.
            downlimit = rectListContent.sizeDelta.y - rectScrollViewPort.rect.height;
            coroutineScrollInGripMode = StartCoroutine(ScrollInGripMode());
        }
        else
        {
            // On release the row goes to the slot last targeted, and the re-enabled layout group
            // restacks all rows there; vertical scrolling returns a frame later.
            rectDragItem.SetSiblingIndex(prevTargetIndex);
            rectDragItem = null;

            CancelAllMoveItemAnimation();
            StopCoroutine(coroutineScrollInGripMode);

            vLayoutGrp.enabled = true;

            StartCoroutine(ScrollOnDelay());
        }
    }

    IEnumerator ScrollOnDelay()
    {
        yield return null;
        scrollRect.vertical = true;
    }

    private void CheckAndMoveItems(float yPosDrag)
    {
        // A pointer above the top edge of slot 0 changes nothing.
        if( y0IdxPos < yPosDrag ) // 先頭BaseRowの上の端より上にドラッグしたら
        {
            return;
        }

        BaseItemRow[] rows = tfListContent.GetComponentsInChildren<BaseItemRow>();

        int targetIndex = -1;

        // The target is the first slot whose bottom edge lies below the pointer. With y0IdxPos 0
        // and rows 100 high, a pointer at -250 passes slot 0 (bottom -100) and slot 1 (bottom
        // -200) and stops at slot 2 (bottom -300).
        for(int n = 0 ; n < rows.Length ; n ++)
        {
            if( y0IdxPos - ySizeTmp * (n + 1) < yPosDrag ) // 下端との比較
            {
                targetIndex = n;
                break;
            }
        }

        if( targetIndex == -1 ) // 末端より下にドラッグした場合は、末端としておく
        {
            // Below the last slot the target is the last index; rows includes the dragged row, so
            // that index is the end slot.
            targetIndex = rows.Length - 1;
        }

        if( prevTargetIndex == targetIndex )
        {
            return;
        }

        if( prevTargetIndex < targetIndex ) // ドラッグ前より、下にドラッグしたら
        {
            // Moving down, each row between the old and new target moves up one slot; rows[n-1] is
            // the row drawn at slot n, because rows past the empty slot sit one index lower. From
            // 1 to 2, rows[1] moves to y = 0 - 100 - 50 = -150, the centre of slot 1.
            for(int n = prevTargetIndex + 1 ; n <= targetIndex ; n ++)
            {
                RectTransform objRt = rows[n-1].GetComponent<RectTransform>();
                int lId = LeanTween.moveY(objRt, y0IdxPos - ySizeTmp * (n-1) - ySizeTmp * 0.5f, animeTimeMoveItem ).id;
                hashIDForItemMoveAnime.Add(lId);
            }
            // The empty slot is now the target, where SetGripMode(false) puts the row.
            prevTargetIndex = targetIndex;

            SetListEdited();
        }
        else if( targetIndex < prevTargetIndex ) // ドラッグ前より上にドラッグしたら
        {
            // Moving up, each row from the new target to the slot above the old one moves down one
            // slot; from 1 to 0, rows[0] goes to y = 0 - 100 - 50 = -150.
            for(int n = targetIndex ; n < prevTargetIndex ; n ++)
            {
                RectTransform objRt = rows[n].GetComponent<RectTransform>();
                int lId = LeanTween.moveY(objRt, y0IdxPos - ySizeTmp * (n+1) - ySizeTmp * 0.5f, animeTimeMoveItem ).id;
                hashIDForItemMoveAnime.Add(lId);
            }
            prevTargetIndex = targetIndex;

            SetListEdited();
        }
    }

    private void CheckScroll(float yPosDrag)
    {
        // The code treats 0 as the viewport's top edge and -height as its bottom. Within
        // hScrollJudgeTopViewPort of the top, for example at -30, the rate is -0.1 × (-30 + 80) =
        // -5 per frame.
        if( - hScrollJudgeTopViewPort < yPosDrag )
        {
            // 上にいる場合はscrollDirectionを-にする
            // 範囲外になるほど、マイナス方向に速くスクロールする
            scrollDirectionAndVolume = - scrollSpeedRGrip * (yPosDrag + hScrollJudgeTopViewPort);
        }
        else if( yPosDrag < - rectScrollViewPort.rect.height + hScrollJudgeBotViewPort )
        {
            // 下にいる場合はscrollDirectionを+にする
            // 範囲外になるほど、プラス方向に速くスクロールする
            scrollDirectionAndVolume = scrollSpeedRGrip * ( -yPosDrag + ( - rectScrollViewPort.rect.height + hScrollJudgeBotViewPort ) );
        }
        else
        {
            scrollDirectionAndVolume = 0;
        }
    }

    IEnumerator ScrollInGripMode()
    {
        while (true)
        {
            // Each frame the rate is added to the content y, clamped to 0..downlimit, or to 0 when
            // the content is shorter than the viewport. The loop has no exit; SetGripMode(false)
            // stops it.
            yield return null;

            if( scrollDirectionAndVolume != 0 )
            {
                Vector2 pos = rectListContent.anchoredPosition;

                pos.y += scrollDirectionAndVolume;
                if( pos.y < 0 )
                {
                    pos.y = 0;
                }
                else if( downlimit < pos.y )
                {
                    if( downlimit < 0 )
                    {
                        pos.y = 0;
                    }
                    else 
                    {
                        pos.y = downlimit;
                    }
                }

                rectListContent.anchoredPosition = pos;
            }
        }

        // ここには来ない
    }

    private void CancelAllMoveItemAnimation()
    {
        // Stops row-shift tweens still running so the re-enabled layout group alone places the
        // rows.
        foreach(int ltId in hashIDForItemMoveAnime)
        {
            LeanTween.cancel(ltId);
        }

        hashIDForItemMoveAnime.Clear();
    }
    #endregion
    #region scrollfunctions

    IEnumerator ScrollBottomDelay(float tgtPosY)
    {
        // If the viewport reference is null the coroutine waits one frame and checks again; if
        // still null nothing scrolls.
        if( rectScrollViewPort == null )
        {
            yield return null;
        }

        if( rectScrollViewPort != null )
        {
            StartCoroutine(CallSizeFilterScaled(ScrollBottom, rectScrollViewPort, tgtPosY));
        }
        yield return null;
    }

    void ScrollBottom(float height, float tgtPosY)
    {
        // Content y that shows the bottom; a saved position in range replaces it. With content
        // 1500 and viewport 1000 the limit is 500, so -1 scrolls to 500 and 200 scrolls to 200.
        // Nothing moves when the content fits the viewport.
        float downlimit = rectListContent.sizeDelta.y - height;

        if( -0.1f < tgtPosY && tgtPosY < downlimit )
        {
            downlimit = tgtPosY;
        }

        if( 0 < downlimit )
        {
            Vector2 pos = rectListContent.anchoredPosition;
            pos.y = downlimit;
            rectListContent.anchoredPosition = pos;
        }
    }

    IEnumerator CallSizeFilterScaled(System.Action<float, float> callback, RectTransform rectTf, float tgtPosY)
    {
        // Waits one frame, then keeps waiting until the viewport height is the same on two frames
        // in a row, and passes that height and the target to the callback.
        float pre = rectTf.rect.height;

        yield return null;

        while (pre != rectTf.rect.height)
        {
            Debug.Log("hhhhhhhhhhhhhh:" + pre);

            pre = rectTf.rect.height;//ここで変数にheightをキャッシュしている、スクロールのたびCPU負荷かからないように。
            yield return null;//1フレーム送らないと
        }
        callback(pre , tgtPosY);//callbackはスクロールビューのリサイズをかける本処理用のコールバック

    }

    void ScrollDelay(float posY)
    {
        StartCoroutine(CallSizeFilterScaled(DoScroll, rectScrollViewPort, posY));
    }

    void DoScroll(float height, float tgtPosY)
    {
        // Applies the saved y directly, with none of ScrollBottom's range checks.
        Vector2 pos = rectListContent.anchoredPosition;
        pos.y = tgtPosY;
        rectListContent.anchoredPosition = pos;
    }

    #endregion
    #region GroupTreeView

    public void OnClickChangeGroup()
    {
        // A second tap while the tree is open does nothing.
        if( objGroupTreeView.activeSelf ) // 表示されていたら
        {
            return;
        }

        objGroupTreeView.SetActive(true);

        // The tree is built the first time it opens; later openings reuse the rows and selection.
        if( listTreeFolder == null )
        {
            foreach (Transform childTransform in tfGroupTreeViewContent)
            {
                Destroy(childTransform.gameObject);
            }

            // Each row gets its folder's ID, level, icon and name, and the row of the current
            // parent starts checked.
            listTreeFolder = DataManager.Instance.GetListFolderTree(itemMdl.iItemID);
            foreach( TreeFolderModel folderMdl in listTreeFolder )
            {
                GameObject obj = Instantiate(prefabGroupTreeItemRow, tfGroupTreeViewContent);
                obj.name = folderMdl.iItemID.ToString();
                GroupTreeItemRow row = obj.GetComponent<GroupTreeItemRow>();
                row.SetValues(folderMdl.iItemID, folderMdl.iLevel, folderMdl.iIconID, folderMdl.sItemName, CallbackOnClickGroup);
                
                if( folderMdl.iItemID == itemMdl.iParentItemID ) // 初回アイテムの親フォルダであれば
                {
                    row.SetCheckmark(true);
                    selectedRow = row;
                }
            }
        }
    }

    private void CallbackOnClickGroup(GroupTreeItemRow row)
    {
        // Unchecks the previous selection.
        if (selectedRow != null && selectedRow.isChecked )
        {
            selectedRow.SetCheckmark(false);
        }

        selectedRow = row;

        // Compared with the parent saved by Show, so picking the original group again hides the
        // change-to line.
        if( selectedRow.id == itemMdlTmp.iParentItemID ) // 変更前の値と同じだったら
        {
            objChangeTo.SetActive(false);
        }
        else
        {
            objChangeTo.SetActive(true);

            // ID 0 is the root: the icon is hidden and the label moved to a left offset of 25,
            // keeping the old offset to restore when a group with an icon is picked.
            if ( row.id == 0) // rootであれば
            {
                if( rawChangeToIcon.gameObject.activeSelf )
                {
                    rawChangeToIcon.gameObject.SetActive(false);
                    RectTransform rectTf = textChangeToGroupName.GetComponent<RectTransform>();
                    Vector2 offsetMin = rectTf.offsetMin;
                    leftTextChangeToGroupNameTmp = offsetMin.x;
                    offsetMin.x = 25;
                    rectTf.offsetMin = offsetMin;
                }
            }
            else
            {
                if( ! rawChangeToIcon.gameObject.activeSelf )
                {
                    rawChangeToIcon.gameObject.SetActive(true);
                    RectTransform rectTf = textChangeToGroupName.GetComponent<RectTransform>();
                    Vector2 offsetMin = rectTf.offsetMin;
                    offsetMin.x = leftTextChangeToGroupNameTmp;
                    rectTf.offsetMin = offsetMin;
                }

                rawChangeToIcon.texture = DataManager.Instance.GetIconTextureWithID(row.iconID, true);
            }

            textChangeToGroupName.text = row.sName;
        }

        // The parent is written to the model at once; Done saves it with flgEdited 2 and Cancel
        // restores it.
        this.itemMdl.iParentItemID = row.id;
    }

    private void HideGroupTreeView()
    {
        objGroupTreeView.SetActive(false);
    }

    #endregion
    #region DragSlide

    private void SlideGripCallbackOnDragStarted()
    {
        // Starts the slide once: the lower canvas and footer are shown under the panel and input
        // on the panel is blocked.
        if( ! isSlideMode )
        {
            isSlideMode = true;

            DataManager.Instance.isDragSlideMoving = true;
            objImageBG.SetActive(true);
            canvCtrl.OnOffFooterMenu(true);
            canvasUnder.enabled = true;
            canvInputItem.GetComponent<GraphicRaycaster>().enabled = false;

            Debug.Log("SlideGripCallbackOnDragStarted");

            targetDragRect = rectBase;
            // The lower layer's start x is kept so it moves relative to it and returns there.
            fXUnderInit = targetDragRectUnder.anchoredPosition.x;

            HideAdBanner();
        }
    }
    private void SlideGripCallbackOnDrag(float fX)
    {
        if( isSlideMode )
        {
            // The panel follows the finger while the lower layer and menu move at 30%: a drag to
            // 300 from a start of 0 puts them at 90.
            targetDragRect.anchoredPosition = new Vector2( fX, targetDragRect.anchoredPosition.y);
            targetDragRectUnder.anchoredPosition = new Vector2(fXUnderInit + (fX * 0.3f), targetDragRectUnder.anchoredPosition.y);
            rectMenuItem.anchoredPosition = new Vector2(fXUnderInit + (fX * 0.3f), targetDragRectUnder.anchoredPosition.y);
        }
    }
    private void SlideGripCallbackOnDragEnd(bool isBack)
    {
        if( isSlideMode )
        {
            Debug.Log("SlideGripCallbackOnDragEnd:" + isBack);

            isSlideMode = false;

            DataManager.Instance.isDragSlideMoving = false;
            canvCtrl.OnOffFooterMenu(false);
            canvasUnder.enabled = false;

            // isBack from the grip decides between leaving through Hide and sliding everything
            // back.
            if( isBack )
            {
                Hide();
            }
            else
            {
                CancelSlideDragMove();
            }
        }
    }

    private void CancelSlideDragMove()
    {
        // All three tweens return over 0.1 seconds, the value of scrollSpeedRGrip; input comes
        // back when the panel tween ends.
        LeanTween.moveX(targetDragRect, 0f, scrollSpeedRGrip ).setOnComplete(
            () => {
                objImageBG.SetActive(false);
                canvInputItem.GetComponent<GraphicRaycaster>().enabled = true;
            }
        );
        LeanTween.moveX(targetDragRectUnder, fXUnderInit, scrollSpeedRGrip );
        LeanTween.moveX(rectMenuItem, fXUnderInit, scrollSpeedRGrip );
    }

    #endregion
}
