/*
 * Drives an inventory search screen with two panes: a form of search conditions kept in a
 * SearchOptionModel, and a result pane that slides in over it as either a row list or a thumbnail
 * grid. Form controls, popups and dialogs write into optionMdl as they change. OnClickSearch
 * slides the result pane in, and SetValues queries DataManager with optionMdl, sorts the result
 * and instantiates rows or cells up to DF_SEARCH_LIST_LIMIT. Tapping an item loads InputItemScene
 * additively while this canvas slides aside, and the list is rebuilt if that scene reports changed
 * data. ShowContentJudge decides which pane appears from isActiveNow, isResultShown and a reset
 * flag in DataManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class InventorySearchController : MonoBehaviour
{
    /// <summary>
    /// Search conditions edited by the form. Every input callback writes here, and SetValues passes
    /// the whole model to SelectItemListForSearch. OnClickClear resets it in place rather than
    /// replacing it.
    /// </summary>
    private SearchOptionModel optionMdl = new SearchOptionModel();
    /// <summary>
    /// Last query result. It is kept between calls so a list/grid switch can redraw without
    /// querying again, and it is counted for the result header.
    /// </summary>
    private List<ItemModel> listItem = new List<ItemModel>();

    [SerializeField]
    private GameObject prefabInventoryItemRowShtCut;
    [SerializeField]
    private GameObject prefabInventoryItemCell;
    [SerializeField]
    private GameObject prefabGroupPath;

    [SerializeField]
    private RectTransform rectBase;

    [SerializeField]
    private Transform tfContent;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform rectScrollViewPort;

    [SerializeField]
    private Transform tfContentGrid;
    [SerializeField]
    private ScrollRect scrollRectGrid;
    private RectTransform rectMaxPos;

    /// <summary>
    /// Overlay faded in or out during both slides and deactivated when each fade ends. Start hides
    /// it at first.
    /// </summary>
    [SerializeField]
    private CanvasGroup canvGpOverForSlideMove;
    [SerializeField]
    private GameObject objLimitMessage;

    [SerializeField]
    private Button btnSwitchList;
    [SerializeField]
    private Button btnSwithThumb;
    [SerializeField]
    private ChangerButton chgbtnSort;

    [SerializeField]
    private RectTransform rectSearchOptions;
    [SerializeField]
    private CanvasGroup canvGpSearchOptions;

    [SerializeField]
    private RectTransform rectResult;
    [SerializeField]
    private CanvasGroup canvGpResult;

    [SerializeField]
    private GameObject objBack;
    [SerializeField]
    private GameObject objClear;
    [SerializeField]
    private GameObject objSearch;
    [SerializeField]
    private GameObject objTitle;

    [SerializeField]
    private Text textDateFrom; // 日付From
    [SerializeField]
    private Text textDateTo;   // 日付To

    [SerializeField]
    private InputField inputName; // 品名
    [SerializeField]
    private InputField inputNote; // メモ
    [SerializeField]
    private InputField inputShop; // 店舗

    [SerializeField]
    private OnOffButton btnOnOffNotSet; // 日付未設定

    [SerializeField]
    private Text textNumFrom;   // 金額From
    [SerializeField]
    private Text textNumTo;     // 金額To
    [SerializeField]
    private OnOffButton btnOnOffNum;

    [SerializeField]
    private Text textUpDateFrom;    // 更新日付From
    [SerializeField]
    private Text textUpDateTo;      // 更新日付To

    [SerializeField]
    private GameObject objDateEntryPopup;
    [SerializeField]
    private CanvasGroup canvDateEntryPopupBG;

    [SerializeField]
    private Text textDateFromDate;   // 日付選択 From
    [SerializeField]
    private Text textDateToDate;     // 日付選択 To
    [SerializeField]
    private OnOffButton btnOnOffFromDate;
    [SerializeField]
    private OnOffButton btnOnOffToDate;
    [SerializeField]
    private Image imgBtnFromDate;
    [SerializeField]
    private Image imgBtnToDate;

    [SerializeField]
    private Text textNumOfResults; // Result件数

    /// <summary>
    /// Set in Start. Until then Show only stores isActiveNow and leaves the pane choice to Start's
    /// ShowContentJudge.
    /// </summary>
    private bool isStarted;
    /// <summary>
    /// True while the result pane is the current state. SetValues sets it, and ShowSearchOptions
    /// clears it as soon as it starts, before its slide has finished.
    /// </summary>
    private bool isResultShown;

    private bool isActiveNow;

    private RectTransform rectContent;
    private Image imgScrollRectBG;
    private Image imgScrollRectBGGrid;
    private RectTransform rectContentGrid;

    /// <summary>
    /// Id of the tween that moves the form pane aside. It is kept so the left slide's completion
    /// can cancel it if it is still running.
    /// </summary>
    private int animeIDForBGImage = 0;

    private ItemModel selectedItemModel; // 選択されたアイテム

    /// <summary>
    /// When true, the next list/grid switch queries the database instead of reusing listItem.
    /// SetValues clears it on every call.
    /// </summary>
    private bool isReloadDataBase;

    private CanvasController canvCtrl;

    /// <summary>
    /// True when the non-folder results exceed DF_SEARCH_LIST_LIMIT. SetSubHeader shows
    /// objLimitMessage from it.
    /// </summary>
    private bool isLimit;

    /// <summary>
    /// Working From and To dates of the date popup, in the same int form that GetNowYYYYMMDD and
    /// the calendar callback use, where 0 means no date. They reach optionMdl only in
    /// OnClickDateEntryOK.
    /// </summary>
    private int tmpFromDateYMD;
    private int tmpToDateYMD;
    /// <summary>
    /// Target of calendar picks: 0 routes them to From and 1 routes them to To, as
    /// CallbackDayChoose shows.
    /// </summary>
    private int selectedDateArea;
    /// <summary>
    /// 0 when the popup edits dateFrom/dateTo, and 1 when it edits upDateFrom/upDateTo.
    /// OnClickDateEntryOK reads it to know which pair to commit.
    /// </summary>
    private int flgDateOrUpdated;

    #region 起動 - 終了
    // Use this for initialization
    void Start()
    {
        Debug.Log("InventorySearchController Start()");

        // Later Show calls can now run ShowContentJudge directly.
        isStarted = true;

        rectContent = tfContent.GetComponent<RectTransform>();
        rectContentGrid = tfContentGrid.GetComponent<RectTransform>();

        imgScrollRectBG = scrollRect.GetComponent<Image>();
        imgScrollRectBGGrid = scrollRectGrid.GetComponent<Image>();

        // Removes a SafeAreaLayoutGroup from the list content only if one is attached. Destroy
        // takes effect at the end of the frame.
        var safeAreaGroup = tfContent.GetComponent<SafeAreaLayoutGroup>();
        if( safeAreaGroup != null)
        {
            Destroy(safeAreaGroup);
        }

        canvGpOverForSlideMove.gameObject.SetActive(false);

        btnOnOffFromDate.SetCallbackOnClick(CallbackOnOffFromDate);
        btnOnOffToDate.SetCallbackOnClick(CallbackOnOffToDate);

        btnOnOffNotSet.SetCallbackOnClick(CallbackOnClickSwitchNotSet);
        btnOnOffNum.SetCallbackOnClick(CallbackOnClickSwitchNum);

        // Fills every form control from optionMdl's starting values before the first
        // ShowContentJudge, so the screen matches the model.
        inputName.text = string.Empty;
        SetDateAreaValue();
        SetStateNotSet();
        SetNumValue();
        ChangeStateSwitchNum();
        inputNote.text = string.Empty;
        inputShop.text = string.Empty;

        textNumOfResults.text = string.Empty;
        objLimitMessage.SetActive(false);

        SetUpDateAreaValue();

        canvCtrl = this.GetComponentInParent<CanvasController>();

        chgbtnSort.SetCallbackOnClick(OnClickSort);
        chgbtnSort.SetState(SettingData.Instance.lastSortIndexSearch);

        // Makes the first pane choice. Any Show call before this point only stored isActiveNow.
        ShowContentJudge();
    }

    public void OnClickScrollTop()
    {
        Debug.Log("OnClickScrollTop");
        // Animates whichever scroll view is visible, chosen by the same setting SetValues uses.
        var tgtScrollRect = (SettingData.Instance.lastListThumbSearch==0)?scrollRect:scrollRectGrid;
                
        // Tweens normalizedPosition from its current value to (1,1) over 0.2 seconds. A y of 1 is
        // the top of a Unity ScrollRect, so a view at y 0.4 rises to the top.
        LeanTween.value(this.gameObject, tgtScrollRect.normalizedPosition, Vector2.one, 0.2f).setOnUpdate(
            (Vector2 val) =>
            {
                tgtScrollRect.normalizedPosition = val;
            });
    }
    #endregion

    #region パブリック関数
    public void Show(bool isActiveNow)
    {
        Debug.Log("InventorySearchController Show () ---------------------------------------");

        // The parameter overwrites the field of the same name, which ShowContentJudge reads.
        this.isActiveNow = isActiveNow;

        if (isStarted)
        {
            ShowContentJudge();
        }
    }
    #endregion

    #region 表示/検索->結果
    // 表示内容判断
    private void ShowContentJudge()
    {
        // There are four cases. Active with results showing slides back to the form. Active on the
        // form does nothing. Inactive with results resets to the form instantly, but only when
        // isResetSerchResult is set. Inactive on the form is reset instantly, which also clears
        // any rows.
        if (isActiveNow)
        { // アクティブのとき
            if (isResultShown)
            { // 検索結果表示状態
                ShowSearchOptions(true);
            }
        }
        else
        { // アクティブでない
            if (isResultShown)
            { // 検索結果表示状態
                if (DataManager.Instance.isResetSerchResult)
                {
                    ShowSearchOptions(false);
                }
            }
            else
            { // 検索条件表示状態
                ShowSearchOptions(false);

            }
        }

        // The reset flag is consumed on every call, whether or not it caused a reset.
        DataManager.Instance.isResetSerchResult = false;
    }

    // 検索条件の表示
    private void ShowSearchOptions(bool isAnimation)
    {
        // Cleared first, so the state already reads as the form while the slide is still running.
        isResultShown = false;
        objBack.SetActive(false);

        // On the animated path, clearing rows and hiding the result pane wait for the slide's
        // completion in MoveSlideSearchOptionsRight.
        if (isAnimation)
        {
            MoveSlideSearchOptionsRight();
        }
        else
        {
            // On the instant path, rows are destroyed, the result pane is hidden and the form is
            // put back at x 0 with no tween.
            DestroyAllContent();

            rectResult.gameObject.SetActive(false);
            rectSearchOptions.gameObject.SetActive(true);

            objBack.SetActive(false);

            objClear.SetActive(true);
            objTitle.SetActive(true);
            objSearch.SetActive(true);

            var pos = rectSearchOptions.anchoredPosition;
            pos.x = 0;
            rectSearchOptions.anchoredPosition = pos;
        }
    }

    // 検索結果表示
    private void ShowResult(bool isAnimation)
    {
        // Only the animated form does anything; passing false leaves the screen unchanged.
        if (isAnimation)
        {
            objClear.SetActive(false);
            objTitle.SetActive(false);
            objSearch.SetActive(false);

            // The slide starts before SetValues, so the rows are built while the pane moves in.
            MoveSlideSearchOptionsLeft();

            SetValues();
        }
    }

    // コンテンツ(リスト)の消去
    private void DestroyAllContent()
    {
        // Destroy is deferred to the end of the frame, so the children still exist for the rest of
        // this frame. Both containers are cleared whatever the current view mode.
        foreach (Transform t in tfContent)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in tfContentGrid)
        {
            Destroy(t.gameObject);
        }
    }

    // 結果リストの表示
    public void SetValues(bool isSwitchList=false)
    {
        DestroyAllContent();

        // A setting of 0 shows list rows; any other value shows grid cells.
        if (SettingData.Instance.lastListThumbSearch == 0)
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

        // The group tree is rebuilt before querying, because the header rows below read
        // GetGroupPathString.
        DataManager.Instance.ReloadTree();
        DataManager.Instance.MakeGroupPathTree();

        // A list/grid switch reuses listItem unless it is empty or isReloadDataBase is set. Every
        // other call queries again with optionMdl.
        if (isSwitchList)
        { // R/T切替のとき
            if (listItem.Count == 0 || isReloadDataBase)
            { // データベースからリロード
                listItem = DataManager.Instance.SelectItemListForSearch(this.optionMdl);
            }
        }
        else
        {
            listItem = DataManager.Instance.SelectItemListForSearch(this.optionMdl);
        }

        isReloadDataBase = false;

        isResultShown = true;

        // ソート
        DoSort();

        // Counts built rows or cells only; group header rows are not counted.
        int cnt = 0;

        isLimit = false;

        if (SettingData.Instance.lastListThumbSearch == 0)
        {
            // Starting at -1 gives the first item a header. Headers appear only at sort index 0,
            // one each time iParentItemID changes. Parents 5,5,7 give a header before the first 5
            // and another before 7.
            int lastGroupID = -1;
            foreach (var item in listItem)
            {
                if (SettingData.Instance.lastSortIndexSearch == 0) // ソートは親子順のときのみグループ見出し・・・
                {
                    if (lastGroupID != item.iParentItemID)
                    { // 新規リストのとき
                        lastGroupID = item.iParentItemID;
                        var objGrpRow = GameObject.Instantiate(prefabGroupPath, tfContent);
                        var grpPathSep = objGrpRow.GetComponent<GroupPathSeparater>();
                        // Setting a component's name renames its GameObject, here to "G_" plus the
                        // parent id.
                        grpPathSep.name = "G_" + lastGroupID;
                        grpPathSep.SetValues(lastGroupID, DataManager.Instance.GetGroupPathString(lastGroupID), CallbackOnClickShortCutOnGroup);

                        var rectOfRowGrp = objGrpRow.GetComponent<RectTransform>();
                        var sizeGrp = rectOfRowGrp.sizeDelta;
                        // Header and item rows are stretched to the content's current width
                        // through sizeDelta.
                        sizeGrp.x = rectContent.rect.width;
                        rectOfRowGrp.sizeDelta = sizeGrp;
                    }
                }

                var objRow = GameObject.Instantiate(prefabInventoryItemRowShtCut, tfContent);
                InventoryItemRowShortCut _row = objRow.GetComponent<InventoryItemRowShortCut>();
                // The last argument is true for every sort index except 0, which is the only case
                // with group headers.
                _row.SetValues(item, CallbackOnClickItem, CallbackOnClickShortCut, SettingData.Instance.lastSortIndexSearch != 0);
                objRow.name = item.iItemID.ToString();

                var rectOfRow = objRow.GetComponent<RectTransform>();
                var size = rectOfRow.sizeDelta;
                size.x = rectContent.rect.width;
                rectOfRow.sizeDelta = size;

                cnt++;
                // Stops once cnt reaches the limit. With a limit of 100, items 1 to 100 get rows
                // and the rest are not shown.
                if (GlobalDefine.DF_SEARCH_LIST_LIMIT <= cnt)
                {
                    break;
                }
            }
        }
        else
        {
            foreach (var item in listItem)
            {
                var objCell= GameObject.Instantiate(prefabInventoryItemCell, tfContentGrid);
                InventoryItemCell _cell = objCell.GetComponent<InventoryItemCell>();
                _cell.SetValues(item, CallbackOnClickItemCell);
                objCell.name = item.iItemID.ToString();

                cnt++;
                if (GlobalDefine.DF_SEARCH_LIST_LIMIT <= cnt)
                {
                    break;
                }
            }
        }
        // Compares the limit with the non-folder count of the whole listItem, not with the number
        // of rows built.
        if (GlobalDefine.DF_SEARCH_LIST_LIMIT < CountListItemsNoGroup())
        {
            isLimit = true;
        }

        // A list/grid switch leaves the count text and limit message as they were; every other
        // call refreshes them.
        if (isSwitchList)
        {

        }
        else
        {
            // Resultサブヘッダ設定など
            SetSubHeader();
        }
    }

    // Resultサブヘッダ表示
    private void SetNumOfResults(int cnt) // 件数表示
    {
        string strVal = string.Empty;
        // Only a count of 1 takes the singular suffix; 0 and every other count take the plural. A
        // count of 3 shows "3", two spaces, then the plural string.
        if (cnt == 1)
        {
            strVal = DataManager.Instance.GetLocalString("results (singular suffix)");
        }
        else
        {
            strVal = DataManager.Instance.GetLocalString("results (plural suffix)");
        }
        textNumOfResults.text = cnt.ToString() + "  " + strVal;
    }

    // リストの数を数える
    private int CountListItems()
    {
        int cnt = 0;

        foreach (var item in listItem)
        {
            if (item.flgDel) continue;

            cnt++;
        }

        return cnt;
    }

    // リストの数を数える（グループを除く）
    private int CountListItemsNoGroup()
    {
        int cnt = 0;

        foreach (var item in listItem)
        {
            // Entries of the folder type are skipped; every other type is counted.
            if (item.iItemType == GlobalDefine.DF_ITEMTYPE_FOLDER) continue;

            cnt++;
        }

        return cnt;
    }

    // カウント - バッジ表示
    private void CountAndSetBadge()
    {
        int cntCheck = 0;
        // Only the out count is used; the returned list is discarded. The count goes to the canvas
        // badge.
        DataManager.Instance.SelectItemListForCheckList(out cntCheck, true, 0);
        canvCtrl.SetBadgeNumber(cntCheck);
    }

    // Resultサブヘッダ設定
    private void SetSubHeader()
    {
        // This count includes every entry in listItem, including folders and entries beyond the
        // display limit.
        SetNumOfResults(this.listItem.Count);

        objLimitMessage.SetActive(isLimit);
    }
    #endregion

    #region 表示/検索->結果 イベント

    // 結果リストのアイテムクリックイベント
    private void CallbackOnClickItem(ItemModel item, InventoryItemRowShortCut row)
    {
        Debug.Log("CallbackOnClickItem:" + item.sItemName);

        // Only DF_ITEMTYPE_ITEM entries open the input scene; other types are ignored.
        if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM)
        { // 項目
            // The listed model object itself is flagged and stored. CallbackInputItemSceneLoaded
            // later hands it to InputItemController.
            selectedItemModel = item;
            selectedItemModel.isEditMode = false;

            selectedItemModel.isBackCheckOrSearch = true;

            ShowInputItemScene();
        }
        else
        { // グループ
            // なにもしない
        }
    }

    /// <summary>
    /// Grid counterpart of CallbackOnClickItem, with the same type rule and flags.
    /// </summary>
    private void CallbackOnClickItemCell(ItemModel item, InventoryItemCell cell)
    {
        Debug.Log("CallbackOnClickItemCell:" + item.sItemName);

        if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM)
        { // 項目
            selectedItemModel = item;
            selectedItemModel.isEditMode = false;

            selectedItemModel.isBackCheckOrSearch = true;

            ShowInputItemScene();
        }
        else
        { // グループ
            // なにもしない
        }
    }

    // ショートカットが押された
    private void CallbackOnClickShortCut(ItemModel item, InventoryItemRowShortCut row)
    {
        // Opens the inventory list at the item's parent group through canvCtrl.
        Debug.Log("CallbackOnClickShortCut:" + item.sItemName);

        // InventoryItemsを表示
        canvCtrl.ShowListCanvasWithParent(item.iParentItemID);
    }

    // ショートカットが押された（グループ）
    private void CallbackOnClickShortCutOnGroup(int parentItemID)
    {
        // Opens the inventory list at the group id carried by the header row.
        canvCtrl.ShowListCanvasWithParent(parentItemID);
    }

    // 入力項目シーンの表示
    private void ShowInputItemScene()
    {
        // The raycaster is turned off, so taps on this canvas are ignored while the scene loads.
        // It is turned back on after the slide back in OnCalledInputItemCanvasHide.
        GetComponent<GraphicRaycaster>().enabled = false;

        AppManager.Instance.LoadSceneAdditive("InputItemScene", CallbackInputItemSceneLoaded);
    }

    // 入力項目シーンの入力
    private void CallbackInputItemSceneLoaded(GameObject objRoot)
    {
        Debug.Log("CallbackInputItemSceneLoaded:" + objRoot.name);

        // The input controller gets the canvas controller, the selected model, the base rect, the
        // footer rect and this canvas before Show. Its three callbacks report when it is fully
        // shown, when hiding starts and when it is fully hidden.
        var inpCtrl = objRoot.GetComponent<InputItemController>();
        inpCtrl.canvCtrl = this.canvCtrl;
        inpCtrl.itemMdl = this.selectedItemModel;
        inpCtrl.targetDragRectUnder = this.rectBase;
        inpCtrl.rectMenuItem = this.canvCtrl.GetFooterMenuRect();
        inpCtrl.canvasUnder = this.GetComponent<Canvas>();

        inpCtrl.Show(OnCompleteInputItemCanvasShown, OnCalledInputItemCanvasHide, OnCompleteInputItemCanvasHidden);

        // The base slides left by 30% of its width while the input scene opens; a width of 1000
        // ends at x -300.
        LeanTween.moveX(this.rectBase, -this.rectBase.rect.width * 0.3f, GlobalDefine.DF_ANITIME_MOVE_BGPAGE);
        canvCtrl.MoveLeftFooterMenu();
    }

    // 入力項目シーンが開かれた
    private void OnCompleteInputItemCanvasShown()
    {
        // Once the input scene covers the screen, this canvas and the footer menu are switched
        // off.
        GetComponent<Canvas>().enabled = false;
        canvCtrl.OnOffFooterMenu(false);
    }

    // 入力項目シーンが閉じられた
    private void OnCalledInputItemCanvasHide(int flgDataUpdated)
    {
        // The canvas is drawn again for the slide back, but the raycaster stays off until the
        // tween to x 0 completes.
        GetComponent<Canvas>().enabled = true;
        GetComponent<GraphicRaycaster>().enabled = false;

        // Check画面の更新
        if (flgDataUpdated == 1)
        {
            // A value of 1 means the input scene changed data. The results are rebuilt with the
            // current optionMdl, the inventory list is flagged for refresh and the badge is
            // recounted.
            SetValues();
            SetRefreshFlagOn();
            CountAndSetBadge();
        }

        LeanTween.moveX(this.rectBase, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete(()=> {

            GetComponent<GraphicRaycaster>().enabled = true;
        });
        canvCtrl.MoveBackFooterMenu();
    }

    // 入力項目シーンが閉じられるアニメーションが終了した
    private void OnCompleteInputItemCanvasHidden()
    {
        // The scene is unloaded only after its hide animation has ended.
        AppManager.Instance.UnloadSceneAdditived("InputItemScene");
    }

    // リストの表示内容を更新する
    private void AllItemRowSetContent()
    {
        var rows = this.tfContent.GetComponentsInChildren<InventoryItemRowShortCut>();
        foreach (var r in rows)
        {
            r.SetContent();
        }
    }

    // グリッドの表示内容を更新する
    private void AllItemCellSetContent()
    {
        var cells = this.tfContentGrid.GetComponentsInChildren<InventoryItemCell>();
        foreach(var c in cells)
        {
            c.SetContent();
        }
    }

    // リストのリフレッシュフラグを立てる
    private void SetRefreshFlagOn()
    {
        canvCtrl.SetInventoryListRefresh();
    }
    #endregion

    #region 並び替え
    // リスト・サムネイル表示切り替えスイッチイベント
    public void OnClickSwitchListThumb(int sw)
    {
        // The new mode is stored first, because the branch below and SetValues both read
        // lastListThumbSearch.
        SettingData.Instance.SetAndSaveKeyLastListThumbSC(sw);

        if (SettingData.Instance.lastListThumbSearch == 0)
        {
            // Refreshes the existing children of the newly chosen container; SetValues(true) then
            // clears and rebuilds them.
            AllItemRowSetContent();
        }
        else
        {
            AllItemCellSetContent();
        }

        SetValues(true);
    }

    // リスト・サムネイル表示切り替えスイッチの表示状態の設定
    private void SetSwitchListThumb()
    {
        var isList = (SettingData.Instance.lastListThumbSearch == 0);

        // Only the button for the current mode is visible.
        btnSwitchList.gameObject.SetActive(isList);
        btnSwithThumb.gameObject.SetActive(!isList);
    }
    #endregion

    #region Searchオプション
    // クリア
    public void OnClickClear()
    {
        // The model is cleared first and every control is then redrawn from it, so the screen
        // shows whatever Clear leaves.
        optionMdl.Clear();

        // 画面から呼び出される表示初期化
        inputName.text = optionMdl.itemName;
        inputShop.text = optionMdl.storeName;
        inputNote.text = optionMdl.memo;

        SetDateAreaValue();
        SetStateNotSet();

        SetUpDateAreaValue();

        ChangeStateSwitchNum();
        SetNumValue();
    }

    // 検索
    public void OnClickSearch()
    {
        // Both content containers go back to y 0, so new results start at the first row.
        Vector2 posDest = rectContent.anchoredPosition;
        posDest.y = 0f;
        rectContent.anchoredPosition = posDest;

        posDest = rectContentGrid.anchoredPosition;
        posDest.y = 0f;
        rectContentGrid.anchoredPosition = posDest;

        ShowResult(true);
    }
    #endregion

    #region  Resultオプション
    // 戻る
    public void OnClickBack()
    {
        // Returns to the form with the animated slide.
        ShowSearchOptions(true);
    }
    #endregion

    #region 金額スピン
    // 日付未設定のスイッチ操作
    private void CallbackOnClickSwitchNotSet(bool isOn)
    {
        // Turning the switch on also resets the item date range to 0 and redraws it. Turning it
        // off leaves the dates as they are.
        optionMdl.isDateNotSet = isOn;
        SetStateNotSet();

        if (isOn)
        {
            optionMdl.dateFrom = 0;
            optionMdl.dateTo = 0;

            SetDateAreaValue();
        }
    }

    // 金額Fromボタン押下
    public void OnClickNumFrom()
    {
        ShowNumberInputDialog(0);
    }

    // 金額Toボタン押下
    public void OnClickNumTo()
    {
        ShowNumberInputDialog(1);
    }

    // 金額入力ダイアログ表示
    private void ShowNumberInputDialog(int fromOrTo)
    {
        // The current From or To amount is converted to the dialog's int form. The chosen value
        // comes back through GetValueDecimalFromInt100.
        int iValue = DataManager.GetValueInt100FromDecimal( (fromOrTo==0)?optionMdl.numFrom: optionMdl.numTo);

        var numDlgMdl = new NumberDialogModel();
        numDlgMdl.mMax = GlobalDefine.DF_MAXVALUE;
        // The range is symmetric, so negative amounts down to minus DF_MAXVALUE can be entered.
        numDlgMdl.mMin = -numDlgMdl.mMax;
        numDlgMdl.iValue = iValue;
        numDlgMdl.sCapt = string.Empty;
        numDlgMdl.sSuffix = string.Empty;
        numDlgMdl.iIncrDecr = 1;
        numDlgMdl.iType = -2;
        numDlgMdl.iMode = 0;
        // Carries 0 for From or 1 for To through the dialog, so CallbackNumberDialogChoose knows
        // which side to update.
        numDlgMdl.currentAttentionWarning = fromOrTo;
        canvCtrl.ShowNumberInputDialog(numDlgMdl, CallbackNumberDialogChoose, CallbackNumberDialogCancel);
    }

    // 金額入力ダイアログ--キャンセル
    private void CallbackNumberDialogCancel()
    {
        Debug.Log("CallbackNumberDialogCancel");
    }

    // 金額入力ダイアログ--選択結果
    private void CallbackNumberDialogChoose(NumberDialogModel dialogMdl)
    {
        Debug.Log("CallbackNumberDialogChoose:" + dialogMdl.iValue);

        // Choosing a value also sets that side's flag, which turns the amount switch on through
        // ChangeStateSwitchNum.
        if (dialogMdl.currentAttentionWarning == 0)
        {
            optionMdl.numFrom = DataManager.GetValueDecimalFromInt100(dialogMdl.iValue);
            optionMdl.flagNumFrom = true;
        }
        else if (dialogMdl.currentAttentionWarning == 1)
        {
            optionMdl.numTo = DataManager.GetValueDecimalFromInt100(dialogMdl.iValue);
            optionMdl.flagNumTo = true;
        }

        ChangeStateSwitchNum();

        SetNumValue();
    }

    // 金額＞オンオフボタンのセット
    private void ChangeStateSwitchNum()
    {
        // just only changing GraphicState
        bool isOn = (optionMdl.flagNumFrom || optionMdl.flagNumTo);
        // The switch shows on when either side is set.
        btnOnOffNum.SetState(isOn, isOn);
    }

    // 金額＞オンオフボタン操作のコールバック
    private void CallbackOnClickSwitchNum(bool isOn)
    {
        // The switch toggles both sides together. Turning it on shows the stored numFrom/numTo
        // again; turning it off shows "---" but keeps the numbers.
        optionMdl.flagNumFrom = isOn;
        optionMdl.flagNumTo = isOn;

        ChangeStateSwitchNum();

        SetNumValue();
    }

    // 金額－表示
    private void SetNumValue()
    {
        // Flagged sides are formatted with the invariant culture, the number of decimals coming
        // from GetFormatByAfterDotLen, and then passed through ReplaceDecimalPoint. Unflagged
        // sides show "---".
        textNumFrom.text = (optionMdl.flagNumFrom ? DataManager.Instance.ReplaceDecimalPoint(optionMdl.numFrom.ToString(DataManager.GetFormatByAfterDotLen(optionMdl.numFrom), CultureInfo.InvariantCulture)) : "---") ;
        textNumTo.text = (optionMdl.flagNumTo ? DataManager.Instance.ReplaceDecimalPoint(optionMdl.numTo.ToString(DataManager.GetFormatByAfterDotLen(optionMdl.numTo), CultureInfo.InvariantCulture)) : "---");
    }
    #endregion

    #region InputFields
    // 品名欄入力終了
    public void OnEndEditName()
    {
        // Typed text reaches the model only when editing ends.
        optionMdl.itemName = inputName.text;
    }

    // メモ欄入力終了
    public void OnEndEditNotes()
    {
        optionMdl.memo = inputNote.text;
    }

    // 店舗欄
    public void OnEndEditShop()
    {
        optionMdl.storeName = inputShop.text;
    }
    #endregion

    #region InputHstボタン
    // 品目＞入力履歴
    public void OnClickNameHistory()
    {
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.ITEM_NAME, CallbackInputHistoryItemNameChoose, null);
    }

    // 品名＞入力履歴結果
    private void CallbackInputHistoryItemNameChoose(string s)
    {
        // A history pick writes the field and copies it through the same end-edit handler.
        inputName.text = s;

        OnEndEditName();
    }

    // メモ＞入力履歴
    public void OnClickNotesHistory()
    {
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.MEMO_ITEMVALUE, CallbackInputHistoryNotesChoose, null);
    }

    // メモ＞入力履歴結果
    private void CallbackInputHistoryNotesChoose(string s)
    {
        // Same as the name history, for the memo field.
        inputNote.text = s;

        OnEndEditNotes();
    }

    // 店舗名＞入力履歴
    public void OnClickShopHistory()
    {
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.SHOP_NAME, CallbackInputHistoryShopChoose, null);
    }

    // 店舗名＞入力履歴結果
    private void CallbackInputHistoryShopChoose(string s)
    {
        // Same as the name history, for the shop field.
        inputShop.text = s;

        OnEndEditShop();
    }
    #endregion

    #region 日付欄関連
    // 日付＞From To
    public void OnClickDateArea()
    {
        Debug.Log("OnClickDateArea");

        //日付範囲指定Popupを表示する
        ShowDateEntryPopup(0);
    }

    // 更新日＞From To
    public void OnClickUpDateArea()
    {
        Debug.Log("OnClickUpDateArea");

        // 「更新日」範囲指定Popupを表示する
        ShowDateEntryPopup(1);
    }

    // 日付(更新日) popup
    private void ShowDateEntryPopup(int dateOrUpdated)
    {
        // 0 edits the item date range and 1 edits the update date range; the value is kept for
        // OnClickDateEntryOK.
        flgDateOrUpdated = dateOrUpdated;
        Debug.Log("ShowDateEntryPopup():" + flgDateOrUpdated);

        objDateEntryPopup.SetActive(true);

        // 画面＞モデルにコピー
        tmpFromDateYMD = (flgDateOrUpdated == 0) ? optionMdl.dateFrom : optionMdl.upDateFrom;

        // The popup works on tmp copies only, so Cancel leaves optionMdl untouched. A null or
        // empty formatted date shows DF_NONE_DATE.
        string s = DataManager.Instance.GetDateShortFormat(tmpFromDateYMD, false);
        textDateFromDate.text = string.IsNullOrEmpty(s) ? GlobalDefine.DF_NONE_DATE : s;
        btnOnOffFromDate.SetState((s != string.Empty), true);

        tmpToDateYMD = (flgDateOrUpdated == 0) ? optionMdl.dateTo : optionMdl.upDateTo;

        s = DataManager.Instance.GetDateShortFormat( tmpToDateYMD, false);
        textDateToDate.text = string.IsNullOrEmpty(s) ? GlobalDefine.DF_NONE_DATE : s;
        btnOnOffToDate.SetState((s != string.Empty), true);

        SetNormalColorButtonForPop();

        // The background starts transparent and is made interactive before it fades to 1.
        canvDateEntryPopupBG.alpha = 0f;
        canvDateEntryPopupBG.interactable = true;
        canvDateEntryPopupBG.blocksRaycasts = true;
        LeanTween.alphaCanvas(canvDateEntryPopupBG, 1f, GlobalDefine.DF_ANITIME_DIALOG_SHOW);
    }

    // 日付(更新日) popup
    private void HideDateEntryPopup(bool withAnime=false)
    {
        // The animated hide keeps the popup interactive until the fade ends, then disables it and
        // deactivates it.
        if (withAnime)
        {
            LeanTween.alphaCanvas(this.canvDateEntryPopupBG, 0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete(() => {
                canvDateEntryPopupBG.interactable = false;
                canvDateEntryPopupBG.blocksRaycasts = false;
                objDateEntryPopup.SetActive(false);
            });
        }
        else
        { 
            canvDateEntryPopupBG.interactable = false;
            canvDateEntryPopupBG.blocksRaycasts = false;
            objDateEntryPopup.SetActive(false);
        }
    }

    // 日付(更新日)OK
    public void OnClickDateEntryOK()
    {
        // Each side is committed only if its switch is on; a side whose switch is off is stored as
        // 0. The matching display row is then redrawn.
        if (flgDateOrUpdated == 0)
        {
            if(btnOnOffFromDate.isOn)
            {
                this.optionMdl.dateFrom = tmpFromDateYMD;
            }
            else
            {
                this.optionMdl.dateFrom = 0;
            }

            if (btnOnOffToDate.isOn)
            {
                this.optionMdl.dateTo = tmpToDateYMD;
            }
            else
            {
                this.optionMdl.dateTo = 0;
            }

            SetDateAreaValue();
        }
        else
        {
            if (btnOnOffFromDate.isOn)
            {
                this.optionMdl.upDateFrom = tmpFromDateYMD;
            }
            else
            {
                this.optionMdl.upDateFrom = 0;
            }

            if (btnOnOffToDate.isOn)
            {
                this.optionMdl.upDateTo = tmpToDateYMD;
            }
            else
            {
                this.optionMdl.upDateTo = 0;
            }

            SetUpDateAreaValue();
        }

        // Any OK clears the "date not set" switch, including after editing update dates.
        this.optionMdl.isDateNotSet = false;
        SetStateNotSet();

        HideDateEntryPopup(true);
        // The calendar closes together with the popup.
        canvCtrl.HideCalenderDialog();
    }

    // 日付の設定
    private void SetDateAreaValue()
    {
        string s;

        // Both item-date texts show DF_NONE_DATE when formatting returns null or empty.
        s = DataManager.Instance.GetDateShortFormat(optionMdl.dateFrom, false);
        textDateFrom.text = string.IsNullOrEmpty(s) ? GlobalDefine.DF_NONE_DATE : s;

        s = DataManager.Instance.GetDateShortFormat(optionMdl.dateTo, false);
        textDateTo.text = string.IsNullOrEmpty(s) ? GlobalDefine.DF_NONE_DATE : s;
    }

    // 更新日の設定
    private void SetUpDateAreaValue()
    {
        string s;

        // Same as SetDateAreaValue, for the update-date range.
        s = DataManager.Instance.GetDateShortFormat(optionMdl.upDateFrom, false);
        textUpDateFrom.text = string.IsNullOrEmpty(s) ? GlobalDefine.DF_NONE_DATE : s;

        s = DataManager.Instance.GetDateShortFormat(optionMdl.upDateTo, false);
        textUpDateTo.text = string.IsNullOrEmpty(s) ? GlobalDefine.DF_NONE_DATE : s;
    }

    // 「日付未設定」オンオフスイッチを表示
    private void SetStateNotSet()
    {
        btnOnOffNotSet.SetState(this.optionMdl.isDateNotSet, true);
    }

    // 日付(更新日)Cancel
    public void OnClickDateEntryCancel()
    {
        HideDateEntryPopup(true);
        canvCtrl.HideCalenderDialog();
    }

    #region From/To切替え

    // 日付表示スイッチ-From(・・・操作)
    void CallbackOnOffFromDate(bool isOn)
    {
        // Both buttons get the normal colour; From is highlighted again only when the switch is
        // turned on.
        SetNormalColorButtonForPop();

        if (isOn)
        { 
            selectedDateArea = 0;

            // An empty From starts at today, so the calendar opens on a real date.
            if (tmpFromDateYMD == 0)
            {
                SetToday(out tmpFromDateYMD);
            }

            // Calendar picks come back through CallbackDayChoose, which uses selectedDateArea to
            // choose the side.
            canvCtrl.ShowCalenderDialog(tmpFromDateYMD, this.CallbackDayChoose);

            textDateFromDate.text = DataManager.Instance.GetDateShortFormat(tmpFromDateYMD, false);

            imgBtnFromDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPopSelected);
        }
        else
        {
            // Turning the switch off shows DF_NONE_DATE but keeps tmpFromDateYMD. OK still stores
            // 0 because the switch is off.
            this.textDateFromDate.text = GlobalDefine.DF_NONE_DATE;

            canvCtrl.HideCalenderDialog();
        }
    }

    // 日付表示スイッチ-To(・・・操作)
    void CallbackOnOffToDate(bool isOn)
    {
        // Mirror of CallbackOnOffFromDate for the To side.
        SetNormalColorButtonForPop();

        if (isOn)
        { 
            selectedDateArea = 1;

            if (tmpToDateYMD == 0)
            {
                SetToday(out tmpToDateYMD);
            }

            canvCtrl.ShowCalenderDialog(tmpToDateYMD, this.CallbackDayChoose);

            textDateToDate.text = DataManager.Instance.GetDateShortFormat(tmpToDateYMD, false);

            imgBtnToDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPopSelected);
        }
        else
        {
            this.textDateToDate.text = GlobalDefine.DF_NONE_DATE;

            canvCtrl.HideCalenderDialog();
        }
    }

    // From日付＞ボタン操作（カレンダ起動）
    public void OnClickFromDateButton()
    {
        // The button forces the switch on and takes the same path as switching it on.
        btnOnOffFromDate.SetState(true, true);
        CallbackOnOffFromDate(true);
    }

    // To日付＞ボタン操作（カレンダ起動）
    public void OnClickToDateButton()
    {
        // Mirror of OnClickFromDateButton for the To side.
        btnOnOffToDate.SetState(true, true);
        CallbackOnOffToDate(true);
    }
    #endregion

    // 日付ボタンの色の初期化
    private void SetNormalColorButtonForPop()
    {
        imgBtnFromDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
        imgBtnToDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
    }

    // カレンダ入力コールバック
    private void CallbackDayChoose(int ymd)
    {
        // 一時領域にコピー、初期表示に使用するため
        if (selectedDateArea == 0)
        {
            // A pick is stored only in the tmp value and the popup text. The switch is forced on
            // so OK will commit it.
            tmpFromDateYMD = ymd;
            textDateFromDate.text = DataManager.Instance.GetDateShortFormat(tmpFromDateYMD, false);
            btnOnOffFromDate.SetState(true, true);
        }
        else if (selectedDateArea == 1)
        {
            tmpToDateYMD = ymd;
            textDateToDate.text = DataManager.Instance.GetDateShortFormat(tmpToDateYMD, false);
            btnOnOffToDate.SetState(true, true);
        }
    }

    // 本日セット
    private void SetToday(out int ymd)
    {
        ymd = AppManager.Instance.GetNowYYYYMMDD();
    }
    #endregion

    #region ソート
    private void OnClickSort(int idx)
    {
        Debug.Log("OnClickSort" + idx);
        // The index is saved before SetValues, which queries again and sorts by the saved index.
        SettingData.Instance.SetAndSaveKeyLastSortIndexSC(idx);
        SetValues();
    }

    private void DoSort()
    { // Sortボタンの状態で切り替え
        // Index 0 keeps the query order, 1 sorts sItemName ascending and 2 sorts it descending;
        // any other index leaves the order unchanged. string.Compare here is culture-sensitive,
        // and List.Sort is unstable, so items with equal names may swap.
        if (SettingData.Instance.lastSortIndexSearch == 0)
        {
            // 検索時にソートされるので不要
        }
        else if (SettingData.Instance.lastSortIndexSearch == 1)
        {
            // 品名＞あ-ん
            listItem.Sort((item1, item2) => string.Compare(item1.sItemName, item2.sItemName));
        }
        else if (SettingData.Instance.lastSortIndexSearch == 2)
        {
            // 品名降順
            listItem.Sort((item1, item2) => string.Compare(item2.sItemName, item1.sItemName));
        }
    }
    #endregion

    #region Slide
    // オプションウインドウを左にスライドさせる
    private void MoveSlideSearchOptionsLeft()
    {
        // The result pane ignores input during the slide; blocksRaycasts is turned back on when
        // the slide completes.
        canvGpResult.blocksRaycasts = false;

        // 移動開始位置を調整
        Vector2 posSrc = this.rectResult.anchoredPosition;
        // The result pane is placed one width to the right and tweened to 0; a width of 1000
        // starts at x 1000.
        posSrc.x = this.rectResult.rect.width;
        this.rectResult.anchoredPosition = posSrc;

        // リストBGだけ表示する
        this.scrollRect.GetComponent<Image>().color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

        this.rectResult.gameObject.SetActive(true);

        // The visible view's background is opaque while the pane moves and turned clear at the
        // end.
        var imgBG = SettingData.Instance.lastListThumbSearch == 0 ? imgScrollRectBG : imgScrollRectBGGrid;

        imgBG.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

        LeanTween.moveX(rectResult, 0, GlobalDefine.DF_ANITIME_MOVE_PAGE).setEaseOutQuad().setOnComplete(
            ()=> {
                // Cancels the form's tween if it is still running, so the form can then be
                // deactivated.
                LeanTween.cancel(animeIDForBGImage);
                canvGpResult.blocksRaycasts = true;

                imgBG.color = Color.clear; // 見せないようにする
                rectSearchOptions.gameObject.SetActive(false);

                objBack.SetActive(true);
            }
        );

        Vector2 endPosBase = this.rectSearchOptions.anchoredPosition;
        endPosBase.x = 0;
        this.rectSearchOptions.anchoredPosition = endPosBase;
        // The form slides from 0 to 30% of its width to the left; a width of 1000 ends at -300.
        animeIDForBGImage = LeanTween.moveX(this.rectSearchOptions, -this.rectSearchOptions.rect.width * 0.3f, GlobalDefine.DF_ANITIME_MOVE_BGPAGE).id;


        canvGpOverForSlideMove.gameObject.SetActive(true);
        canvGpOverForSlideMove.alpha = 0;
        // The overlay fades from 0 to 1 over the page time and is then deactivated.
        LeanTween.alphaCanvas(canvGpOverForSlideMove, 1f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete(
            () =>
            {
                canvGpOverForSlideMove.gameObject.SetActive(false);
            }
        );
            
    }

    // オプションウインドウを左から戻る
    private void MoveSlideSearchOptionsRight()
    {
        canvGpResult.blocksRaycasts = false;

        // 移動前座標調整
        Vector2 pos = this.rectSearchOptions.anchoredPosition;
        // The form starts at minus 30% of its width, where the left slide put it, and returns to
        // 0.
        pos.x = -this.rectSearchOptions.rect.width * 0.3f;
        this.rectSearchOptions.anchoredPosition = pos;

        this.rectSearchOptions.gameObject.SetActive(true);

        var imgBG = SettingData.Instance.lastListThumbSearch == 0 ? imgScrollRectBG : imgScrollRectBGGrid;

        imgBG.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

        LeanTween.moveX(rectSearchOptions, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete(() => {

            imgBG.color = Color.clear; // 見せないようにする

            // Rows are destroyed and the result pane hidden only after the slide, so the results
            // stay visible while they move away.
            DestroyAllContent();

            rectResult.gameObject.SetActive(false);


            objClear.SetActive(true);
            objTitle.SetActive(true);
            objSearch.SetActive(true);
        });

        // 移動開始位置を調整
        Vector2 posSrc = this.rectResult.anchoredPosition;
        posSrc.x = 0;
        this.rectResult.anchoredPosition = posSrc;
        // The result pane moves from 0 to one width to the right, over DF_ANITIME_MOVE_OVPAGE.
        LeanTween.moveX(rectResult, this.rectResult.rect.width, GlobalDefine.DF_ANITIME_MOVE_OVPAGE).setOnComplete(
            () => {
            }
        );

        canvGpOverForSlideMove.gameObject.SetActive(true);
        canvGpOverForSlideMove.alpha = 1;
        // The overlay fades the other way, from 1 to 0, and is then deactivated.
        LeanTween.alphaCanvas(canvGpOverForSlideMove, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete(
            () =>
            {
                canvGpOverForSlideMove.gameObject.SetActive(false);
            }
        );
    }
    #endregion
}
