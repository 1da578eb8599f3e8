/*
 * Builds the check list screen from DataManager's check-list query. It shows the items either as
 * rows, with group path separators when sort index 0 is active, or as grid cells, and caps the
 * number shown at a fixed limit. It also fills the badge and the sub-header counts from the root
 * count model. Tapping an item loads an input scene additively, slides this page aside, and
 * rebuilds the list when that scene reports a data change. Sharing sends plain text built from the
 * item list, a multi-page image rendered through a dedicated capture camera and canvas, or both. A
 * polling coroutine waits until the capture coroutine sets either the texture or an error flag
 * before handing off to AppManager.Share.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections.Generic;
using System.Text;
using System;
using System.Globalization;


/// <summary>
/// The component is expected on an object that also carries a Canvas and a GraphicRaycaster and
/// sits below a CanvasController, because those are fetched with GetComponent and
/// GetComponentInParent and used without null checks.
/// </summary>
public class InventoryCheckListController : MonoBehaviour
{
    /// <summary>
    /// One instance of this prefab is created per item in list mode; the prefab must carry
    /// InventoryItemRowShortCut.
    /// </summary>
    [SerializeField]
    private GameObject prefabInventoryItemRowShtCut;
    [SerializeField]
    private GameObject prefabInventoryItemCell;
    /// <summary>
    /// Instantiated as a separator each time the parent ID changes in list mode while sort index 0
    /// is active.
    /// </summary>
    [SerializeField]
    private GameObject prefabGroupPath;

    /// <summary>
    /// Slid left while the input scene is shown, and handed to the input controller as its drag
    /// target.
    /// </summary>
    [SerializeField]
    private RectTransform rectBase;

    /// <summary>
    /// Row container; SetValues clears it on every call, whichever view mode is active.
    /// </summary>
    [SerializeField]
    private Transform tfContent;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform rectScrollViewPort;

    /// <summary>
    /// Cell container for grid mode; it is also cleared on every SetValues call.
    /// </summary>
    [SerializeField]
    private Transform tfContentGrid;
    [SerializeField]
    private ScrollRect scrollRectGrid;

    /// <summary>
    /// The two date texts are hidden directly, while the two count texts hide their parent object
    /// instead.
    /// </summary>
    [SerializeField]
    private Text textCurGpDateAdvs;
    [SerializeField]
    private Text textCurGpDateWarns;
    [SerializeField]
    private Text textCurGpAdvs;
    [SerializeField]
    private Text textCurGpWarns;

    /// <summary>
    /// The capture canvas, its root object and the camera are switched on only for the duration of
    /// a capture.
    /// </summary>
    [SerializeField]
    private RectTransform rectCanvasForCapt;
    [SerializeField]
    private GameObject objCanvasForCapture;
    [SerializeField]
    private Camera cameraForCapt;
    /// <summary>
    /// The world positions of these two rects, projected through cameraForCapt, give the
    /// bottom-left and top-right corners of the capture area in screen pixels.
    /// </summary>
    [SerializeField]
    private RectTransform rectMinPos;
    [SerializeField]
    private RectTransform rectMaxPos;
    [SerializeField]
    private RawImage imgCapture;

    [SerializeField]
    private CanvasGroup canvGpOverForSlideMove;

    [SerializeField]
    private GameObject objProcessing;

    [SerializeField]
    private GameObject objLimitMessage;

    [SerializeField]
    private Button btnSwitchList;
    [SerializeField]
    private Button btnSwithThumb;

    [SerializeField]
    private ChangerButton chgbtnSort;

    [SerializeField]
    private OnOffCheckButton chkBtnDateAdv;
    [SerializeField]
    private OnOffCheckButton chkBtnDateWrn;
    [SerializeField]
    private OnOffCheckButton chkBtnNumAdv;
    [SerializeField]
    private OnOffCheckButton chkBtnNumWrn;

    [SerializeField]
    private Button btnShare;

    /// <summary>
    /// Lets Show skip SetValues until Start has cached rectContent, which the row width code reads.
    /// </summary>
    private bool isStarted = false;

    private RectTransform rectContent;

    /// <summary>
    /// Holds the last query result; a view switch reuses it instead of querying again.
    /// </summary>
    private List<ItemModel> listItem = new List<ItemModel>();

    private int animeIDForBGImage;

    /// <summary>
    /// The model handed to the input controller once the input scene has loaded.
    /// </summary>
    private ItemModel selectedItemModel = null;

    private string shareTextTmp = string.Empty;

    /// <summary>
    /// Distinguishes an add from an edit when the input scene closes: for an add, any nonzero
    /// update flag triggers a rebuild.
    /// </summary>
    private bool isAddClicked = false;

    /// <summary>
    /// When set, it forces a view switch to query again; SetValues resets it on every call.
    /// </summary>
    private bool isReloadDataBase = false;

    private bool isLimit = false;

    private Transform tfPrevParent;
    /// <summary>
    /// Besides holding the share image, a non-null value is the success signal that
    /// ShareWithWaitForCaptureCompleted polls for.
    /// </summary>
    private Texture2D textureResultScaledTmp;

    /// <summary>
    /// The failure signal that ends the share wait without sharing; MakeCapture resets it at the
    /// start of each capture.
    /// </summary>
    private bool isErrorCapture;

    void Start()
    {
        Debug.Log("InventoryCheckListController Start()");

        isStarted = true;

        // This must be cached before SetValues at the end of Start, because rows and separators
        // copy its width.
        rectContent = tfContent.GetComponent<RectTransform>();

        // Destroy is deferred to the end of the frame, so the component is still attached during
        // this first layout pass.
        SafeAreaLayoutGroup safe = tfContent.GetComponent<SafeAreaLayoutGroup>();
        if (safe != null)
        {
            Destroy(safe);
        }

        SetActiveCaptureCanvasAndCamera(false);
        imgCapture.gameObject.SetActive(false);

        // 初期設定
        canvGpOverForSlideMove.gameObject.SetActive(false);

        // Each check button and the sort changer take their initial state from the persisted
        // settings; their click handlers save the new value and rebuild the list.
        chkBtnDateAdv.SetCallbackOnClick(OnClickCheckDateAdv);
        chkBtnDateWrn.SetCallbackOnClick(OnClickCheckDateWrn);
        chkBtnNumAdv.SetCallbackOnClick(OnClickCheckNumAdv);
        chkBtnNumWrn.SetCallbackOnClick(OnClickCheckNumWrn);

        chkBtnDateAdv.SetState(SettingData.Instance.isChkDateAdv);
        chkBtnDateWrn.SetState(SettingData.Instance.isChkDateWarn);
        chkBtnNumAdv.SetState(SettingData.Instance.isChkNumAdv);
        chkBtnNumWrn.SetState(SettingData.Instance.isChkNumWarn);

        chgbtnSort.SetCallbackOnClick(OnClickSort);
        chgbtnSort.SetState(SettingData.Instance.lastSortIndexCheck);

        objLimitMessage.SetActive(false);

        objProcessing.SetActive(false);

        // Start builds the first list itself; later refreshes come through Show.
        SetValues();
    }

    public void OnClickScrollTop()
    {
        Debug.Log("OnClickScrollTop");
        // Only the scroll view for the current mode is animated; a normalizedPosition of (1,1)
        // puts the vertical scroll at the top.
        var tgtScrollRect = SettingData.Instance.lastListThumbCheck == 0 ? scrollRect : scrollRectGrid;
        LeanTween.value(gameObject, tgtScrollRect.normalizedPosition, new Vector2(1, 1), 0.2f)
        .setOnUpdate((Vector2 val) =>
        {
            tgtScrollRect.normalizedPosition = val;
        });
    }

    /// <summary>
    /// Calls made before Start are ignored, since Start performs the same rebuild itself.
    /// </summary>
    public void Show()
    {
        Debug.Log("InventoryListController Show () ---------------------------------------");
        // リストを再表示させる

        if (isStarted)
        {
            SetValues();
        }
    }

    /// <summary>
    /// Rebuilds the visible rows or cells from listItem. When isSwitchList is true, only the view
    /// mode changed: the cached items are reused and the sub-header is left untouched.
    /// </summary>
    public void SetValues(bool isSwitchList = false)
    {
        // Row
        foreach (Transform tf in tfContent)
        {
            Destroy(tf.gameObject);
        }

        // Cell
        foreach (Transform tf in tfContentGrid)
        {
            Destroy(tf.gameObject);
        }

        // A lastListThumbCheck of 0 selects row list mode; any other value selects the grid.
        if (SettingData.Instance.lastListThumbCheck == 0)
        {
            scrollRect.gameObject.SetActive(true);
            scrollRectGrid.gameObject.SetActive(false);
        }
        else
        {
            scrollRect.gameObject.SetActive(false);
            scrollRectGrid.gameObject.SetActive(true);
        }
        SetSwitchListThumb();

        // The tree is refreshed on every call, including view switches, before items are selected
        // and before separator path strings are read below.
        DataManager.Instance.ReloadTree();

        DataManager.Instance.MakeGroupPathTree();

        // When only switching between list and grid, the items already loaded are reused, unless
        // none are loaded yet or a reload has been asked for. cntCheck then stays at the cached count.
        int cntCheck = listItem.Count;
        if (isSwitchList)
        {
            if (listItem.Count == 0 || isReloadDataBase)
            {
                listItem = DataManager.Instance.SelectItemListForCheckList(out cntCheck, false);
            }
        }
        else
        {
            listItem = DataManager.Instance.SelectItemListForCheckList(out cntCheck, false);
        }

        // The reload request is consumed whether or not this call actually queried again.
        isReloadDataBase = false;

        // The badge shows the count returned by the query, or the cached list size, rather than
        // the number of rows drawn under the limit.
        SetBadge(cntCheck);

        // Sorting happens in place on every call, so a cached list is sorted again after a view
        // switch.
        DoSort();

        int counter = 0;
        isLimit = false;
        if (SettingData.Instance.lastListThumbCheck == 0)
        {
            // listで表示
            int prevParentID = -1;
            foreach (ItemModel item in listItem)
            {
                // 新カテゴリが出でくるとき
                if (SettingData.Instance.lastSortIndexCheck == 0 && prevParentID != item.iParentItemID)
                {
                    prevParentID = item.iParentItemID;

                    GameObject objGroupPath = Instantiate(prefabGroupPath, tfContent);
                    GroupPathSeparater grpPath = objGroupPath.GetComponent<GroupPathSeparater>();
                    grpPath.name = "G_" + prevParentID.ToString();
                    grpPath.SetValues(prevParentID, DataManager.Instance.GetGroupPathString(prevParentID), CallbackOnClickShortCutOnGroup);
                    RectTransform rectGp = objGroupPath.GetComponent<RectTransform>();
                    Vector2 sizeGp = rectGp.sizeDelta;
                    // The width is forced to the content width so that each separator spans the
                    // list.
                    sizeGp.x = rectContent.rect.width;
                    rectGp.sizeDelta = sizeGp;
                }

                // 新しい行を生成
                GameObject objRow = Instantiate(prefabInventoryItemRowShtCut, tfContent);
                InventoryItemRowShortCut row = objRow.GetComponent<InventoryItemRowShortCut>();
                // The last argument tells the row whether a name sort is active.
                row.SetValues(item, CallbackOnClickItem, CallbackOnClickShortCut, SettingData.Instance.lastSortIndexCheck != 0);
                objRow.name = item.iItemID.ToString();
                RectTransform rect = objRow.GetComponent<RectTransform>();
                Vector2 size = rect.sizeDelta;
                size.x = rectContent.rect.width;
                rect.sizeDelta = size;
                counter += 1;

                // Only item rows count toward the limit, folders included; separators do not. With
                // a limit of L, the loop stops right after the L-th row.
                if (GlobalDefine.DF_CHECK_LIST_LIMIT <= counter)
                {
                    break;
                }
            }
        }
        else
        {
            // cellで表示
            foreach (ItemModel item in listItem)
            {
                // 新しい行を生成
                GameObject objCell = Instantiate(prefabInventoryItemCell, tfContentGrid);
                InventoryItemCell cell = objCell.GetComponent<InventoryItemCell>();
                cell.SetValues(item, CallbackOnClickItemCell);
                objCell.name = item.iItemID.ToString();
                counter += 1;

                if (GlobalDefine.DF_CHECK_LIST_LIMIT <= counter)
                {
                    break;
                }
            }
        }

        // The limit message is based on the number of non-folder items in the whole list, not on
        // how many rows were drawn. For a limit of 100 with 101 non-folder items, the message is
        // shown.
        if (GlobalDefine.DF_CHECK_LIST_LIMIT < CountListItemsNoGroup())
        {
            isLimit = true;
        }

        // A view switch leaves the sub-header counts, limit message and share button as they were.
        if (isSwitchList) return;
        SetSubHeader();
    }

    /// <summary>
    /// Counts every model whose type is not DF_ITEMTYPE_FOLDER.
    /// </summary>
    private int CountListItemsNoGroup()
    {
        int result = 0;
        foreach (var mdl in listItem)
        {
            if (mdl.iItemType == GlobalDefine.DF_ITEMTYPE_FOLDER) continue;
            result += 1;
        }
        return result;
    }

    private void SetBadge(int num)
    {
        var canvCtrl = GetComponentInParent<CanvasController>();
        canvCtrl.SetBadgeNumber(num);
    }

    /// <summary>
    /// Each figure is the root count model's base count plus its Cur counterpart. For example,
    /// iDateAdvCnt 2 with iCurDateAdvCnt 1 shows 3. The share button is disabled only when the
    /// whole list is empty.
    /// </summary>
    private void SetSubHeader()
    {
        TreeCntModel rootCnt = DataManager.Instance.GetCntModel(0);
        int dateAdv = rootCnt.iCurDateAdvCnt;
        int dateWarn = rootCnt.iCurDateWarnCnt;
        int advCnt = rootCnt.iCurAdvCnt;
        int warnCnt = rootCnt.iCurWarnCnt;
        Debug.Log(rootCnt.sItemName +  ":" + dateAdv + "," + dateWarn + "," + advCnt + "," + warnCnt);
        SetValueTextOrHide(rootCnt.iDateAdvCnt + dateAdv, textCurGpDateAdvs, textCurGpDateAdvs.gameObject, SettingData.Instance.isChkDateAdv);
        SetValueTextOrHide(rootCnt.iDateWarnCnt + dateWarn, textCurGpDateWarns, textCurGpDateWarns.gameObject, SettingData.Instance.isChkDateWarn);
        SetValueTextOrHide(rootCnt.iAdvCnt + advCnt, textCurGpAdvs, textCurGpAdvs.transform.parent.gameObject, SettingData.Instance.isChkNumAdv);
        SetValueTextOrHide(rootCnt.iWarnCnt + warnCnt, textCurGpWarns, textCurGpWarns.transform.parent.gameObject, SettingData.Instance.isChkNumWarn);

        objLimitMessage.SetActive(isLimit);

        // アイテムがひとつもないときは利用不可
        btnShare.interactable = (0 < listItem.Count);
    }

    /// <summary>
    /// When the setting is off, the object is hidden and its text is left unchanged. When it is on,
    /// the text is written but the object stays hidden for values of zero or less.
    /// </summary>
    private void SetValueTextOrHide(int val, Text text, GameObject obj, bool isOn)
    {
        if (!isOn)
        {
            obj.SetActive(false);
            return;
        }
        text.text = val.ToString();
        obj.SetActive(0 < val);
    }

    private void CallbackOnClickItem(ItemModel item, InventoryItemRowShortCut row)
    {
        Debug.Log("CallbackOnClickItem:" + item.sItemName);

        // Only DF_ITEMTYPE_ITEM entries open the input scene; taps on other types do nothing. The
        // model is opened out of edit mode and marked as coming from the check or search list.
        if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM)
        {
            selectedItemModel = item;
            selectedItemModel.isEditMode = false;
            selectedItemModel.isBackCheckOrSearch = true;
            // Clearing the flag makes the close handler treat this as an edit rather than an add.
            isAddClicked = false;
            ShowInputItemScene();
        }
    }

    private void CallbackOnClickItemCell(ItemModel item, InventoryItemCell cell)
    {
        Debug.Log("CallbackOnClickItemCell:" + item.sItemName);

        // This is the grid counterpart of CallbackOnClickItem and follows the same rules.
        if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM)
        {
            selectedItemModel = item;
            selectedItemModel.isEditMode = false;
            selectedItemModel.isBackCheckOrSearch = true;
            isAddClicked = false;
            ShowInputItemScene();
        }
    }

    private void CallbackOnClickShortCut(ItemModel item, InventoryItemRowShortCut row)
    {
        Debug.Log("CallbackOnClickShortCut:" + item.sItemName);

        // Jumps to the list canvas showing the group that contains the tapped item.
        var canvCtrl = GetComponentInParent<CanvasController>();
        canvCtrl.ShowListCanvasWithParent(item.iParentItemID);
    }

    private void CallbackOnClickShortCutOnGroup(int parentItemID)
    {
        var canvCtrl = GetComponentInParent<CanvasController>();
        canvCtrl.ShowListCanvasWithParent(parentItemID);
    }

    private void ShowInputItemScene()
    {
        // Taps are blocked while the scene loads and while the page slides; the slide-back tween
        // in OnCalledInputItemCanvasHide re-enables them.
        GetComponent<GraphicRaycaster>().enabled = false;

        AppManager.Instance.LoadSceneAdditive("InputItemScene", CallbackInputItemSceneLoaded);
    }

    /// <summary>
    /// Wires the freshly loaded input controller to this page, then slides rectBase left by 30% of
    /// its width, so a width of 1080 ends at x = -324, with the footer menu moving along.
    /// </summary>
    private void CallbackInputItemSceneLoaded(GameObject objRoot)
    {
        Debug.Log("CallbackInputItemSceneLoaded:" + objRoot.name);

        var ctrl = objRoot.GetComponent<InputItemController>();
        ctrl.canvCtrl = GetComponentInParent<CanvasController>();
        ctrl.itemMdl = selectedItemModel;
        ctrl.targetDragRectUnder = rectBase;
        ctrl.rectMenuItem = ctrl.canvCtrl.GetFooterMenuRect();
        ctrl.canvasUnder = GetComponent<Canvas>();
        ctrl.Show(OnCompleteInputItemCanvasShown, OnCalledInputItemCanvasHide, OnCompleteInputItemCanvasHidden);

        LeanTween.moveX(rectBase, -rectBase.rect.width * 0.3f, GlobalDefine.DF_ANITIME_MOVE_BGPAGE);
        GetComponentInParent<CanvasController>().MoveLeftFooterMenu();
    }

    private void OnCompleteInputItemCanvasShown()
    {
        // Once the input canvas covers the screen, this canvas and the footer menu are turned off.
        GetComponent<Canvas>().enabled = false;
        GetComponentInParent<CanvasController>().OnOffFooterMenu(false);
    }

    private void OnCalledInputItemCanvasHide(int flgDataUpdated)
    {
        // The canvas is re-enabled right away so it is visible during the slide back, but taps
        // stay blocked until the tween completes.
        GetComponent<Canvas>().enabled = true;
        GetComponent<GraphicRaycaster>().enabled = false;

        // An add rebuilds on any nonzero flag, while an edit rebuilds only on flag 1. An add with
        // flag 2 rebuilds; an edit with flag 2 does not.
        if (isAddClicked && flgDataUpdated != 0)
        {
            SetValues();
            SetRefreshFlagOn();

        }
        else if (flgDataUpdated == 1)
        {
            // mode=1: データ更新が行われた　リストを再配置
            SetValues();
            SetRefreshFlagOn();
            // Page2のListの内容の再表示
            DataManager.Instance.isResetSerchResult = true;

        }

        LeanTween.moveX(rectBase, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE)
        .setOnComplete(() =>
        {
            GetComponent<GraphicRaycaster>().enabled = true;
        });
        GetComponentInParent<CanvasController>().MoveBackFooterMenu();
    }

    private void OnCompleteInputItemCanvasHidden()
    {
        // The input scene is unloaded only after its hide animation has finished.
        AppManager.Instance.UnloadSceneAdditived("InputItemScene");
    }

    // アイテムが参照している値の更新
    private void AllItemRowSetContent()
    {
        // Calls SetContent on every row component found under tfContent, including rows already
        // marked for destruction this frame.
        var items = tfContent.GetComponentsInChildren<InventoryItemRowShortCut>();
        foreach (var item in items)
        {
            item.SetContent();
        }
    }

    // アイテムが参照している値の更新
    private void AllItemCellSetContent()
    {
        var items = tfContentGrid.GetComponentsInChildren<InventoryItemCell>();
        foreach (var item in items)
        {
            item.SetContent();
        }
    }

    private void SetActiveCaptureCanvasAndCamera(bool isOn)
    {
        // The three objects are always toggled together.
        objCanvasForCapture.SetActive(isOn);
        rectCanvasForCapt.gameObject.SetActive(isOn);
        cameraForCapt.gameObject.SetActive(isOn);
    }

    /// <summary>
    /// Clones the row content into the capture canvas and renders the area between rectMinPos and
    /// rectMaxPos into imgCapture. For example, min (0,200) and max (1080,1800) give a 1080x1600
    /// texture.
    /// </summary>
    private void TakeCaptureForSlideMove()
    {
        SetActiveCaptureCanvasAndCamera(true);

        var objContentCpy = Instantiate(tfContent.gameObject, rectCanvasForCapt.transform);

        Vector2 screenMin = RectTransformUtility.WorldToScreenPoint(cameraForCapt, rectMinPos.position);
        Vector2 screenMax = RectTransformUtility.WorldToScreenPoint(cameraForCapt, rectMaxPos.position);
        Rect area = new Rect(screenMin.x, screenMin.y, (screenMax.x - screenMin.x), (screenMax.y - screenMin.y));
        Texture2D destination = new Texture2D((int)area.width, (int)area.height, TextureFormat.RGB24, false);
        RenderTexture rt = new RenderTexture((int)area.width, (int)area.height, 24);
        RenderTexture oldTargetTexture = cameraForCapt.targetTexture;
        cameraForCapt.targetTexture = rt;

        cameraForCapt.Render();
        // The camera's previous target is restored immediately after the one Render call, so it
        // does not keep drawing into the temporary texture.
        cameraForCapt.targetTexture = oldTargetTexture;
        // ReadPixels reads from RenderTexture.active, so the temporary texture must be active
        // before the read; Apply then uploads the pixels.
        RenderTexture.active = rt;

        destination.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        destination.Apply();

        RenderTexture.active = null;
        Destroy(rt);

        // The previous snapshot is destroyed before the new one replaces it, so only one capture
        // texture is kept alive.
        DestroyCaptureTexture();
        imgCapture.texture = destination;

        Destroy(objContentCpy);
        SetActiveCaptureCanvasAndCamera(false);
    }

    private void DestroyCaptureTexture()
    {
        if (imgCapture.texture != null)
        {
            Destroy(imgCapture.texture);
            imgCapture.texture = null;
        }
    }

    // ボタンクリック時イベント
    public void OnClickAddItem()
    {
        Debug.Log("OnClickAddItem");
        // The registration limit is checked first; when it is reached, a dialog is shown and no
        // input scene opens.
        if (DataManager.Instance.IsLimitRegister())
        {
            var canv = GetComponentInParent<CanvasController>();
            canv.ShowDialogItemRegistLimit();
            return;
        }
        selectedItemModel = new ItemModel();

        selectedItemModel.SetDefaultValues();
        selectedItemModel.iParentItemID = 0; // 固定
        // The new item goes under the root. With the head setting on and a minimum root order of
        // 5, it gets order 4; otherwise it gets the maximum plus one.
        selectedItemModel.iItemOrder = SettingData.Instance.isNewItemOrderHead ? DataManager.Instance.GetMinOrderRootGroup() - 1 : DataManager.Instance.GetMaxOrderRootGroup() + 1;

        selectedItemModel.isEditMode = false;
        isAddClicked = true;

        ShowInputItemScene();
    }

    // Viewが作り変わったらこの関数を呼ぶ
    private void SetRefreshFlagOn()
    {
        // Tells the parent canvas that the inventory list view needs to be refreshed.
        var canvCtrl = GetComponentInParent<CanvasController>();
        canvCtrl.SetInventoryListRefresh();
    }

    public void OnClickSwitchListThumb(int sw)
    {
        // The mode is saved first, because both the branch below and SetValues read it back from
        // SettingData.
        SettingData.Instance.SetAndSaveKeyLastListThumbCK(sw);
        if (SettingData.Instance.lastListThumbCheck == 0)
        {
            AllItemRowSetContent();
        }
        else
        {
            AllItemCellSetContent();
        }
        // Passes true so the cached items are reused and the sub-header is not recomputed.
        SetValues(true);
    }

    private void SetSwitchListThumb()
    {
        bool isRowOn = SettingData.Instance.lastListThumbCheck == 0;
        btnSwitchList.gameObject.SetActive(isRowOn);
        btnSwithThumb.gameObject.SetActive(!isRowOn);
    }

    private void OnClickCheckDateAdv(bool isOn)
    {
        // Each toggle does a full rebuild rather than a view switch, so the sub-header reflects
        // the new setting.
        SettingData.Instance.SetAndSaveKeyChkDateAdv(isOn);
        SetValues();
    }

    private void OnClickCheckDateWrn(bool isOn)
    {
        SettingData.Instance.SetAndSaveKeyChkDateWarn(isOn);
        SetValues();
    }

    private void OnClickCheckNumAdv(bool isOn)
    {
        SettingData.Instance.SetAndSaveKeyChkNumAdv(isOn);
        SetValues();
    }

    private void OnClickCheckNumWrn(bool isOn)
    {
        SettingData.Instance.SetAndSaveKeyChkNumWarn(isOn);
        SetValues();
    }

    private void OnClickSort(int idx)
    {
        Debug.Log("OnClickSort" + idx);
        SettingData.Instance.SetAndSaveKeyLastSortIndexCK(idx);
        SetValues();
    }

    /// <summary>
    /// Index 0 keeps the order returned by the query, 1 sorts ascending by name, and 2 sorts
    /// descending by swapping the comparison arguments. Any other index leaves the order unchanged.
    /// List.Sort is not stable, so items with equal names may change places.
    /// </summary>
    private void DoSort()
    {
        if (SettingData.Instance.lastSortIndexCheck == 0)
        {
            // 登録順はデフォルトになっていない
        }
        else if (SettingData.Instance.lastSortIndexCheck == 1)
        {
            listItem.Sort((item1, item2) =>
            {
                return string.Compare(item1.sItemName, item2.sItemName);
            });
        }
        else if (SettingData.Instance.lastSortIndexCheck == 2)
        {
            listItem.Sort((item1, item2) =>
            {
                return string.Compare(item2.sItemName, item1.sItemName);
            });
        }
    }

    /// <summary>
    /// shareType 0 shares only the image with empty text, 1 shares only the text immediately, and
    /// any other value shares both.
    /// </summary>
    public void OnCLickShare()
    {
        // モードに応じてテキスト情報をテンポラリに取得しておく
        // キャプチャー情報をターポラリに取得しておく
        if (textureResultScaledTmp != null)
        {
            // A texture left from an earlier share is cleared so the waiting coroutine cannot
            // mistake it for the result of this capture.
            Destroy(textureResultScaledTmp);
            textureResultScaledTmp = null;
        }
        shareTextTmp = string.Empty;
        if (SettingData.Instance.shareType == 0)
        {
            // Both coroutines start in the same call. The waiter first checks after one frame, and
            // by then MakeCapture has already reset isErrorCapture, so an error left from an
            // earlier capture is not seen.
            StartCoroutine(ShareWithWaitForCaptureCompleted());
            StartCoroutine(MakeCapture());
            objProcessing.SetActive(true);
        }
        else if (SettingData.Instance.shareType == 1)
        {
            MakeShareText();
            AppManager.Instance.Share(shareTextTmp, null);
        }
        else
        {
            MakeShareText();
            StartCoroutine(ShareWithWaitForCaptureCompleted());
            StartCoroutine(MakeCapture());
            objProcessing.SetActive(true);
        }
    }


    /// <summary>
    /// Polls once per frame until the capture either fails or produces a texture, and shares only
    /// on success. After a fixed three-second wait it releases the texture and hides the processing
    /// indicator.
    /// </summary>
    IEnumerator ShareWithWaitForCaptureCompleted()
    {
        do
        {
            yield return null;
        }
        while (isErrorCapture == false
               && textureResultScaledTmp == null);

        if (isErrorCapture == false)
        {
            Debug.Log("Call Share Media");
            AppManager.Instance.Share(shareTextTmp, textureResultScaledTmp);
        }

        yield return new WaitForSeconds(3f);
        if (textureResultScaledTmp != null)
        {
            Debug.Log("Destroy(textureResultScaledTmp)");
            Destroy(textureResultScaledTmp);
            textureResultScaledTmp = null;
        }

        Resources.UnloadAsset(textureResultScaledTmp);
        Resources.UnloadUnusedAssets();
        GC.Collect();

        objProcessing.SetActive(false);
    }

    /// <summary>
    /// Writes one line per non-folder item in the whole list, ignoring the display limit. Each line
    /// is the name, a tab, the quantity, a space and the unit.
    /// </summary>
    private void MakeShareText()
    {
        var sb = new StringBuilder(string.Empty);

        foreach (var model in listItem)
        {
            if (model.iItemType == GlobalDefine.DF_ITEMTYPE_FOLDER)
            {
                continue;
            }

            // The number of decimal places comes from mIncrDecr. The value is formatted with the
            // invariant culture and then passed through ReplaceDecimalPoint.
            sb.AppendLine(string.Format("{0}\t{1} {2}", model.sItemName, DataManager.Instance.ReplaceDecimalPoint(model.mNumberOfPieces.ToString(DataManager.GetFormatByAfterDotLen(model.mIncrDecr), CultureInfo.InvariantCulture)), model.sNumerative));
        }
        shareTextTmp = sb.ToString();
        Debug.Log(shareTextTmp);
    }

    /// <summary>
    /// Moves the visible container into the capture canvas and renders it page by page from the
    /// top. It crops the last page, scales each page back to content units, and stitches the pages
    /// into textureResultScaledTmp.
    /// </summary>
    private IEnumerator MakeCapture()
    {
        SetActiveCaptureCanvasAndCamera(true);

        var tfTargetContent = SettingData.Instance.lastListThumbCheck == 0? tfContent: tfContentGrid;
        tfPrevParent = tfTargetContent.parent;
        scrollRect.enabled = false;
        // Passing false keeps the container's local position and size values rather than its world
        // placement.
        tfTargetContent.SetParent(rectCanvasForCapt.transform, false);
        var rectView = tfTargetContent.GetComponent<RectTransform>();
        Debug.Log("0 rectView width:" + rectView.rect.width + " height:" + rectView.rect.height);
        var pos = rectView.anchoredPosition;
        var contPadding = tfTargetContent.GetComponent<LayoutGroup>().padding;
        int padTop = contPadding.top;
        int padBtm = contPadding.bottom;
        // Padding is changed only for the image; the originals are kept in padTop and padBtm and
        // restored at the end.
        contPadding.top = 20;
        contPadding.bottom = 10;
        tfTargetContent.GetComponent<LayoutGroup>().padding = contPadding;
        LayoutRebuilder.MarkLayoutForRebuild(tfTargetContent.GetComponent<RectTransform>());
        Debug.Log("1 rectView width:" + rectView.rect.width + " height:" + rectView.rect.height);

        isErrorCapture = false;

        // The one-frame wait lets the marked layout rebuild, so the sizes read below reflect the
        // new parent and padding.
        yield return null;

        Vector2 screenMin = RectTransformUtility.WorldToScreenPoint(cameraForCapt, rectMinPos.position);
        Vector2 screenMax = RectTransformUtility.WorldToScreenPoint(cameraForCapt, rectMaxPos.position);
        Rect area = new Rect(screenMin.x, screenMin.y, (screenMax.x - screenMin.x), (screenMax.y - screenMin.y));
        Debug.Log("area x:" + area.x + "  y:" + area.y + "  w:" + area.width + "  h:" + area.height);

        // fR is screen pixels per content unit, and captSizeH is the full content height in
        // pixels, never less than one page. For example, an area of 1080x1600 with content 540
        // wide and 2000 tall gives fR 2, captSizeH 4000 and 3 pages.
        float fR = (area.width / rectView.rect.width);
        Debug.Log("2 rectView width:" + rectView.rect.width + " height:" + rectView.rect.height);
        float captSizeH = rectView.rect.height * fR;
        if (captSizeH < area.height)
        {
            captSizeH = area.height;
        }
        Debug.Log("captSizeH:" + captSizeH);

        // When captSizeH is an exact multiple of the page height, the extra page gets h of 0 and
        // the loop stops there. For example, captSizeH 1600 gives 2 pages, and the second one
        // breaks out.
        int pages = 1 + (int)captSizeH / (int)area.height;
        Debug.Log("pages:" + pages);

        List<Color[]> lstTexturePixels = new List<Color[]>();
        int resizedWidth = 0;
        int resizedHeight = 0;

        // More than four pages shows a popup and sets the error flag, which ends the share wait
        // without sharing.
        if (4 < pages)
        {
            // ページ数がすごく長い場合
            string title = AppManager.IsJP ? "エラー" : "Error";
            string body = AppManager.IsJP ? "ページが長過ぎます。" : "Too many pages.";
            MNPopup dialog = new MNPopup(title, body);
            dialog.AddAction("OK", () =>
            {
            });
            dialog.Show();

            isErrorCapture = true;

        }
        else
        {
            for (int n = 0; n < pages; n++)
            {
                // Each page shifts the content up by the capture canvas height.
                pos.y = n * rectCanvasForCapt.rect.height;
                rectView.anchoredPosition = pos;

                // Only the last page can have y above 0, which crops off the space past the end of
                // the content. In the 4000-pixel example, page 2 gets y 800 and h 800, reading the
                // upper 800 rows because ReadPixels counts from the bottom.
                int y = Mathf.RoundToInt((area.height * (n + 1)) - captSizeH);
                if (y < 0)
                {
                    y = 0;
                }
                int h = Mathf.RoundToInt(area.height - y);
                if (h <= 0)
                {
                    break;
                }

                Texture2D destination = new Texture2D((int)area.width, h, TextureFormat.RGB24, false);
                RenderTexture rt = new RenderTexture((int)area.width, (int)area.height, 24);
                RenderTexture oldTargetTexture = cameraForCapt.targetTexture;
                cameraForCapt.targetTexture = rt;

                cameraForCapt.Render();
                cameraForCapt.targetTexture = oldTargetTexture;
                RenderTexture.active = rt;

                destination.ReadPixels(new Rect(0, y, rt.width, h), 0, 0);
                // Scaling by 1/fR returns each page to content units, so 1080x1600 becomes
                // 540x800. The heights of all pages add up in resizedHeight.
                Texture2D resizedTexture = DataManager.Instance.ScaleTexture(destination, (int)(destination.width / fR), (int)(destination.height / fR));
                resizedTexture.Apply();
                lstTexturePixels.Add(resizedTexture.GetPixels());
                resizedWidth = resizedTexture.width;
                resizedHeight += resizedTexture.height;

                RenderTexture.active = null;
                // The temporary textures are released inside the loop instead of at the end of the
                // frame.
                DestroyImmediate(rt);
                DestroyImmediate(destination);
                DestroyImmediate(resizedTexture);
            }

            if (textureResultScaledTmp != null)
            {
                DestroyImmediate(textureResultScaledTmp);
                textureResultScaledTmp = null;
            }

            // The width is taken from the last page, since every page is scaled to the same width.
            textureResultScaledTmp = new Texture2D(resizedWidth, resizedHeight, TextureFormat.RGB24, false);
            List<Color> allPixels = new List<Color>();
            // Pages are appended in reverse order because SetPixels fills rows from the bottom up,
            // so the bottom page of the list must come first.
            for (int n = lstTexturePixels.Count - 1; 0 <= n; n--)
            {
                allPixels.AddRange(lstTexturePixels[n]);
            }

            textureResultScaledTmp.SetPixels(allPixels.ToArray());
            textureResultScaledTmp.Apply();
        }

        // The container is put back on both the success and the error path: it returns to its
        // parent as the first child, with y reset to 0 and the original padding and scroll
        // restored.
        tfTargetContent.SetParent(tfPrevParent, false);
        tfTargetContent.SetSiblingIndex(0);
        pos.y = 0;
        rectView.anchoredPosition = pos;
        contPadding.top = padTop;
        contPadding.bottom = padBtm;
        tfTargetContent.GetComponent<LayoutGroup>().padding = contPadding;
        scrollRect.enabled = true;
        LayoutRebuilder.MarkLayoutForRebuild(tfTargetContent.GetComponent<RectTransform>());
        SetActiveCaptureCanvasAndCamera(false);
        yield return null;
    }
}
