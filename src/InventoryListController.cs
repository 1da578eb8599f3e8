/*
 * Drives a Unity screen that browses a folder tree of items, showing the children of
 * iCurrentParentID either as list rows or as grid cells, depending on SettingData.lastListThumb.
 * SetValues is the central rebuild: it destroys both containers' children, reloads and sorts
 * listItem from DataManager, creates one row or cell per entry, then restores or resets the scroll
 * offset and refreshes the header, back button and badge. Entering a group pushes the current
 * scroll offset onto per-view stacks and snapshots the old content into imgCapture so the folder
 * change can be animated. Going back pops that offset, and a slide-grip drag runs the same back
 * transition under the finger, which the user can commit or cancel. Edit mode allows grip-drag
 * reordering, and opening an item loads InputItemScene additively, with callbacks that restore and
 * rebuild this page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class InventoryListController : MonoBehaviour
{

	/// <summary>
	/// Row prefabs for list view: the first is used for entries whose type is DF_ITEMTYPE_ITEM, the
	/// group variant for every other type. The two cell prefabs below play the same roles in grid
	/// view.
	/// </summary>
	[SerializeField] private GameObject prefabInventoryItemRow;
	[SerializeField] private GameObject prefabInventoryItemRowGroup;
	[SerializeField] private GameObject prefabInventoryItemCell;
	[SerializeField] private GameObject prefabInventoryItemCellGroup;
	/// <summary>
	/// Page root that slides left by 30% of its width while the input scene is shown, and back to 0
	/// when it hides.
	/// </summary>
	[SerializeField] private RectTransform rectBase;
	/// <summary>
	/// List-view container. Its children are destroyed and re-instantiated on every SetValues, and
	/// it carries the VerticalLayoutGroup that grip mode switches off.
	/// </summary>
	[SerializeField] private Transform tfContent;
	[SerializeField] private ScrollRect scrollRect;
	[SerializeField] private RectTransform rectScrollViewPort;
	[SerializeField] private Transform tfContentGrid;
	[SerializeField] private ScrollRect scrollRectGrid;
	[SerializeField] private Button btnEdit;
	[SerializeField] private Button btnEditDone;
	[SerializeField] private Button btnBack;
	[SerializeField] private Button btnGroupAdd;
	[SerializeField] private Button btnItemAdd;
	[SerializeField] private Text textBackFolderName;
	[SerializeField] private RectTransform rectBackButton;

	[SerializeField] private Text textCurGpName;
	[SerializeField] private Text textCurGroups;
	[SerializeField] private Text textCurGpItems;
	[SerializeField] private Text textCurGpDateAdvs;
	[SerializeField] private Text textCurGpDateWarns;
	[SerializeField] private Text textCurGpAdvs;
	[SerializeField] private Text textCurGpWarns;

	/// <summary>
	/// Capture rig. The camera renders a clone of the active content on this canvas, rectMinPos and
	/// rectMaxPos mark the screen rectangle read back, and imgCapture displays the result during
	/// folder transitions.
	/// </summary>
	[SerializeField] private RectTransform rectCanvasForCapt;
	[SerializeField] private GameObject objCanvasForCapture;
    [SerializeField] private Camera cameraForCapt;
	[SerializeField] private RectTransform rectMinPos;
	[SerializeField] private RectTransform rectMaxPos;
	[SerializeField] private RawImage imgCapture;

	/// <summary>
	/// Overlays shown above the list while going back: MoveGroupOut fades them out, while the slide
	/// path keeps them at full alpha until SetNormalListPos hides them.
	/// </summary>
	[SerializeField] private CanvasGroup canvGpOverForSlideMove;
	[SerializeField] private CanvasGroup canvGpOverForSlideMoveGrid;

	[SerializeField] private Button btnSwitchList;
	[SerializeField] private Button btnSwithThumb;
	[SerializeField] private ChangerButton chgbtnSort;

	[SerializeField] private SlideGripEventRecver slideGrip;

	/// <summary>
	/// During a slide-grip gesture, targetDragRect is imgCapture's rect, which follows the finger,
	/// and targetDragRectUnder is the active scroll rect, which moves at 30% of that rate.
	/// </summary>
	private RectTransform targetDragRect;
	private RectTransform targetDragRectUnder;
	private bool isSlideMode;
	/// <summary>
	/// Folder shown before OnClickBack changed iCurrentParentID, so that a cancelled slide can
	/// return to it.
	/// </summary>
	private int iTmpCurrentParentID;

	private List<ItemModel> listItem = new List<ItemModel>();

	/// <summary>
	/// Saved content Y offsets, one stack per view. Each group entry pushes onto both stacks, with
	/// 0 for the view not in use, and SetValues pops only the active view's stack when isMoveBack
	/// is set.
	/// </summary>
	private Stack<float> stackPrevContentPosY = new Stack<float>();
	private Stack<float> stackPrevContentPosYGrid = new Stack<float>();

	/// <summary>
	/// Set true by ChangeCurrentAndShow and cleared at the end of RefreshList.
	/// </summary>
	public bool isRefleshList;

	private bool isStarted = false;
	private bool isEditMode;
	private bool isGripMode;

	/// <summary>
	/// Row currently showing a delete confirmation. flagEndDelConfirmDelay marks a pending close
	/// scheduled 0.3 s after a drag starts, and clearing the flag stops that close from running.
	/// </summary>
	private InventoryItemRow targetDelConfirmRow;
	private bool flagEndDelConfirmDelay;
	const float waitTimeEndDelConfirm = 0.3f;

	const float animeTimeMoveItem = 0.3f;
	/// <summary>
	/// Used both as a 0.1 s tween duration or delay and as the gain that turns the pointer's
	/// distance into a padding band into content scroll per frame.
	/// </summary>
	const float scrollSpeedRGrip = 0.1f;

	private RectTransform rectContent;
	Image imgScrollRectBG;
	Image imgScrollRectBGGrid;
	private RectTransform rectContentGrid;

	/// <summary>
	/// Folder whose children are listed. 0 is the root: the back button is hidden there, and
	/// OnClickBack and the slide grip do nothing.
	/// </summary>
	private int iCurrentParentID;
	/// <summary>
	/// isMoveBack tells SetValues to pop a saved scroll offset. isItemInputBack keeps the current
	/// offset when returning from the input scene, and SetValues clears it at the end.
	/// </summary>
	private bool isMoveBack;
	private bool isItemInputBack;
	/// <summary>
	/// Tween id of the capture image's leftward move, cancelled when the group-in slide completes.
	/// </summary>
	private int animeIDForBGImage;

	private ItemModel selectedItemModel;
	/// <summary>
	/// True when the input scene was opened to add a new entry rather than to view or edit one,
	/// which changes how the return is handled.
	/// </summary>
	private bool isAddClicked;
	/// <summary>
	/// Widths of the back button and its label as laid out, restored before every shrink-to-fit in
	/// SetBackFolderName.
	/// </summary>
	private float fOrgWBackBtnRect;
	private float fOrgWBackBtnText;

	/// <summary>
	/// Forces the next list/grid switch to re-query DataManager instead of reusing listItem.
	/// </summary>
	private bool isReloadDataBase;

	/// <summary>
	/// Caches component references, hides the capture rig and overlays, records the back-button
	/// widths before anything resizes them, and applies the saved sort state before the first
	/// SetValues. It then hooks the slide grip and starts the coroutine that fits the grip between
	/// the content paddings.
	/// </summary>
	private void Start()
	{
		Debug.Log("InventoryListController Start()");
		isStarted = true;

		rectContent = tfContent.GetComponent<RectTransform>();
		rectContentGrid = tfContentGrid.GetComponent<RectTransform>();
		imgScrollRectBG = scrollRect.GetComponent<Image>();
		imgScrollRectBGGrid = scrollRectGrid.GetComponent<Image>();

		SafeAreaLayoutGroup safeAreaLayoutGroup = tfContent.GetComponent<SafeAreaLayoutGroup>();
		if (safeAreaLayoutGroup != null) {
			Destroy(safeAreaLayoutGroup);
		}

		SetActiveCaptureCanvasAndCamera(false);
		imgCapture.gameObject.SetActive(false);
		canvGpOverForSlideMove.gameObject.SetActive(false);
		canvGpOverForSlideMoveGrid.gameObject.SetActive(false);

		// Must be read before the first SetBackFolderName call, because that call shrinks these
		// rects.
		fOrgWBackBtnRect = rectBackButton.rect.width;
		fOrgWBackBtnText = textBackFolderName.GetComponent<RectTransform>().rect.width;
		chgbtnSort.SetCallbackOnClick(OnClickSort);
		chgbtnSort.SetState(SettingData.Instance.lastSortIndex);

        SetValues(false);
		AppManager.Instance.CheckAndShowStoreReview();

		slideGrip.SetCallback(SlideGripCallbackOnDragStarted, SlideGripCallbackOnDrag, SlideGripCallbackOnDragEnd);
		StartCoroutine(SetSlideGripTopBottom());
	}

	/// <summary>
	/// After waiting one frame, sets the grip's sizeDelta.y to -(top+bottom) and offsets its Y by
	/// -(top-bottom)/2. With top 100 and bottom 40, size.y becomes -140 and pos.y becomes -30, so
	/// under vertically stretched anchors with a centred pivot the grip is inset 100 from the top
	/// and 40 from the bottom.
	/// </summary>
	IEnumerator SetSlideGripTopBottom() {
		yield return null;
		VerticalLayoutGroup vLayoutGp = tfContent.GetComponent<VerticalLayoutGroup>();
		RectTransform rectGrip = slideGrip.GetComponent<RectTransform>();
		Vector2 pos = rectGrip.anchoredPosition;
		Vector2 size = rectGrip.sizeDelta;
		Debug.Log("vLayoutGp:" + vLayoutGp.padding);
		Debug.Log("pos:" + pos);
		Debug.Log("size:" + size);
		float fH = vLayoutGp.padding.top + vLayoutGp.padding.bottom;
		size.y = -fH;
		float fY = vLayoutGp.padding.top - vLayoutGp.padding.bottom;
		pos.y = -fY/2;
		rectGrip.anchoredPosition = pos;
		rectGrip.sizeDelta = size;
	}

	/// <summary>
	/// Stops any row-move tweens left from grip reordering so they do not keep running while the
	/// object is disabled.
	/// </summary>
	private void OnDisable()
	{
		CancelAllMoveItemAnimation();
	}

	public void OnClickScrollTop() {
		Debug.Log("OnClickScrollTop");
		ScrollRect tgtScrollRect = SettingData.Instance.lastListThumb == 0 ? scrollRect : scrollRectGrid;
		// Tweens normalizedPosition to (1,1) over 0.2 s. For a ScrollRect, a normalized y of 1 is
		// the top of the content.
		LeanTween.value(gameObject, tgtScrollRect.normalizedPosition, Vector2.one, 0.2f).setOnUpdate(
			(Vector2 val) => {
				tgtScrollRect.normalizedPosition = val;
			}
		);

	}

	public void Show()
	{
		Debug.Log("InventoryListController Show () ---------------------------------------");
		if (isStarted) {
			SetValues(false);
		}
	}

	/// <summary>
	/// Rebuilds the active view from DataManager. With isSwitchList true it reuses the cached
	/// listItem (unless it is empty or isReloadDataBase is set) and returns right after
	/// instantiation, leaving scroll, header, badge and edit-mode state untouched.
	/// </summary>
	public void SetValues(bool isSwitchList = false)
	{
		// Both containers are cleared whatever the current view, so only the active view holds
		// children after the rebuild.
		foreach (Transform item in tfContent) {
			Destroy(item.gameObject);
		}
		foreach (Transform item in tfContentGrid) {
			Destroy(item.gameObject);
		}

		if (SettingData.Instance.lastListThumb == 0) {
			scrollRect.gameObject.SetActive(true);
			scrollRectGrid.gameObject.SetActive(false);
		}
		else {
			scrollRect.gameObject.SetActive(false);
			scrollRectGrid.gameObject.SetActive(true);
		}
		SetSwitchListThumb();

		// Reloads the tree so the counts read by SetSubHeader and SetBackFolderName match the
		// data.
		DataManager.Instance.ReloadTree();

		if (isSwitchList) {
			if (listItem.Count == 0 || isReloadDataBase) {
				listItem = DataManager.Instance.SelectItemList(iCurrentParentID);
			}
		} else {
			listItem = DataManager.Instance.SelectItemList(iCurrentParentID);
		}
		isReloadDataBase = false;

		// Sorting happens before instantiation, so sibling order equals listItem order.
		// OnClickEditDone relies on this when it turns sibling indexes into item orders.
		DoSort();

		if (SettingData.Instance.lastListThumb == 0) {
			foreach (ItemModel item in listItem) {
				GameObject objInvRow;
				if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM) {
					objInvRow = Instantiate(prefabInventoryItemRow, tfContent);
				}
				else {
					objInvRow = Instantiate(prefabInventoryItemRowGroup, tfContent);
				}
				InventoryItemRow invRow = objInvRow.GetComponent<InventoryItemRow>();
				invRow.SetEditMode(isEditMode);
				invRow.SetValues(item, CallbackOnClickItem);
				// Each row or cell GameObject is named after its item id.
				objInvRow.name = item.iItemID.ToString();

				RectTransform rTempRow = objInvRow.GetComponent<RectTransform>();
				Vector2 sizeDelta = rTempRow.sizeDelta;
				// Stretches each row to the content's current width.
				sizeDelta.x = rectContent.rect.width;
				rTempRow.sizeDelta = sizeDelta;
			}
		}
		else {
			foreach (ItemModel item in listItem) {
				GameObject objInvCell;
				if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM) {
					objInvCell = Instantiate(prefabInventoryItemCell, tfContentGrid);
				}
				else {
					objInvCell = Instantiate(prefabInventoryItemCellGroup, tfContentGrid);
				}
				InventoryItemCell invCell = objInvCell.GetComponent<InventoryItemCell>();
				invCell.SetValues(item, CallbackOnClickItemCell);
				objInvCell.name = item.iItemID.ToString();
			}
		}

		if (isSwitchList) {
			return;
		}

		bool isContinue = false;

		RectTransform rectContentTarget = SettingData.Instance.lastListThumb == 0 ? rectContent : rectContentGrid;
		Stack<float> stackPrevContentPosYTarget = SettingData.Instance.lastListThumb == 0 ? stackPrevContentPosY : stackPrevContentPosYGrid;
		Vector2 pos = rectContentTarget.anchoredPosition;
		// When coming back with a saved offset, the offset is popped and applied 0.1 s later
		// rather than at once. Otherwise the view resets to the top, unless this rebuild follows
		// the input scene, which keeps the current offset.
		if (isMoveBack && 0 < stackPrevContentPosYTarget.Count) {
			pos.y = stackPrevContentPosYTarget.Pop();
			isMoveBack = false;
			Debug.Log("pos.y" + pos.y);
			isContinue = true;
		} else {
			pos.y = 0;
		}
		if (isContinue) {
			LeanTween.delayedCall(scrollSpeedRGrip, () => {
				rectContentTarget.anchoredPosition = pos;
			});
		} else {
			if (!isItemInputBack) {
				rectContentTarget.anchoredPosition = pos;
			}
		}

		// Skipped during a slide-grip gesture, because the header must still describe the folder
		// under the finger. SlideGripCallbackOnDragEnd calls these three after a committed back.
		if (!isSlideMode) {
			SetBackFolderName();
			SetSubHeader();
			CountAndSetBadge();
		}

		// Reapplies the button and grip state for the current edit mode after the rebuild.
		ChangeEditMode(isEditMode);

		isItemInputBack = false;
	}

    /// <summary>
    /// Counts entries in listItem whose flgDel is false.
    /// </summary>
    int CountListItems() {
		int iCnt = 0;
		foreach (ItemModel item in listItem) {
			if (item.flgDel) {
				continue;
			}
			iCnt++;
		}
		return iCnt;
	}

	/// <summary>
	/// Hides the back button at the root. Otherwise it shows the parent's name, first restoring the
	/// original widths and then shrinking the label and button by the unused text width. With a
	/// 200-wide label and a preferred width of 120, both shrink by 80. If the text does not fit,
	/// the label keeps its width and wraps.
	/// </summary>
	private void SetBackFolderName()
	{
		TreeCntModel curFolder = DataManager.Instance.GetCntModel(iCurrentParentID);
		if (curFolder.iItemID == 0) {
			rectBackButton.gameObject.SetActive(false);
		} else {
			rectBackButton.gameObject.SetActive(true);
			TreeCntModel parentFolder = DataManager.Instance.GetCntModel(curFolder.iParentItemID);
			if (parentFolder != null) {
				RectTransform rText = textBackFolderName.GetComponent<RectTransform>();
				rectBackButton.sizeDelta = new Vector2(fOrgWBackBtnRect, rectBackButton.sizeDelta.y);
				rText.sizeDelta = new Vector2(fOrgWBackBtnText, rText.sizeDelta.y);
				textBackFolderName.horizontalOverflow = HorizontalWrapMode.Overflow;
				// A name that is blank after trimming is displayed as two spaces.
				textBackFolderName.text = parentFolder.sItemName.Trim() == string.Empty ? "  " : parentFolder.sItemName;

				float fTextW = textBackFolderName.preferredWidth;
				if (fTextW < rText.rect.width) {
					float fDif = rText.rect.width - fTextW;
					rText.sizeDelta = new Vector2(fTextW, rText.sizeDelta.y);
					Vector2 sizeBack = rectBackButton.sizeDelta;
					sizeBack.x -= fDif;
					rectBackButton.sizeDelta = sizeBack;
				} else {
					textBackFolderName.horizontalOverflow = HorizontalWrapMode.Wrap;
				}
			}
		}
	}

    /// <summary>
    /// Fills the sub-header from the current folder's counts. The four warning counts are hidden
    /// when zero, and for the last two the label's parent object is the one hidden.
    /// </summary>
    private void SetSubHeader()
	{
		TreeCntModel curFolder = DataManager.Instance.GetCntModel(iCurrentParentID);
		textCurGpName.text = curFolder.sItemName;
		textCurGroups.text = curFolder.iCurFolderCnt.ToString();
		textCurGpItems.text = curFolder.iCurItemCnt.ToString();
		SetValueTextOrHide(curFolder.iCurDateAdvCnt, textCurGpDateAdvs, textCurGpDateAdvs.gameObject);
		SetValueTextOrHide(curFolder.iCurDateWarnCnt, textCurGpDateWarns, textCurGpDateWarns.gameObject);
		SetValueTextOrHide(curFolder.iCurAdvCnt, textCurGpAdvs, textCurGpAdvs.transform.parent.gameObject);
		SetValueTextOrHide(curFolder.iCurWarnCnt, textCurGpWarns, textCurGpWarns.transform.parent.gameObject);
	}

	private void SetValueTextOrHide(int val, Text text, GameObject obj) {
		text.text = val.ToString();
		obj.SetActive(0 < val);
	}

	/// <summary>
	/// In edit mode, any entry (including a group) opens the input scene in edit form. Outside edit
	/// mode, an item opens it in view form, and a group is entered instead.
	/// </summary>
	private void CallbackOnClickItem(ItemModel item, InventoryItemRow row)
	{
		Debug.Log("CallbackOnClickItem:" + item.sItemName);
		if (isEditMode) {
			selectedItemModel = item;
			selectedItemModel.isEditMode = true;
			isAddClicked = false;
			ShowInputItemScene();
		} else {
			if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM) {
				selectedItemModel = item;
				selectedItemModel.isEditMode = false;
				isAddClicked = false;
				ShowInputItemScene();
			} else {
				isMoveBack = false;
				// Saves the list offset for the return trip, with 0 on the grid stack to keep both
				// stacks the same depth.
				stackPrevContentPosY.Push(tfContent.GetComponent<RectTransform>().anchoredPosition.y);
				stackPrevContentPosYGrid.Push(0);
				// The capture must be taken before SetValues destroys the old rows, so the image
				// shows the folder being left.
				TakeCaptureForSlideMove();
				iCurrentParentID = item.iItemID;
				SetValues();
				MoveGroupIn();

			}
		}
	}

	/// <summary>
	/// Grid counterpart of CallbackOnClickItem. Entering a group saves the grid offset and captures
	/// the old view, but does not call MoveGroupIn, so the grid changes folder without the slide
	/// animation.
	/// </summary>
	private void CallbackOnClickItemCell(ItemModel item, InventoryItemCell cell)
	{
		Debug.Log("CallbackOnClickItemCell:" + item.sItemName);
		if (isEditMode) {
			selectedItemModel = item;
			selectedItemModel.isEditMode = true;
			isAddClicked = false;
			ShowInputItemScene();
		} else {
			if (item.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM) {
				selectedItemModel = item;
				selectedItemModel.isEditMode = false;
				isAddClicked = false;
				ShowInputItemScene();
			} else {
				isMoveBack = false;
				stackPrevContentPosY.Push(0);
				stackPrevContentPosYGrid.Push(tfContentGrid.GetComponent<RectTransform>().anchoredPosition.y);
				TakeCaptureForSlideMove();
				iCurrentParentID = item.iItemID;
				SetValues();
			}
		}
	}

	/// <summary>
	/// The raycaster stays off until the return slide finishes, so this page ignores taps while the
	/// input scene is up.
	/// </summary>
	private void ShowInputItemScene()
	{
		GetComponent<GraphicRaycaster>().enabled = false;
		AppManager.Instance.LoadSceneAdditive("InputItemScene", CallbackInputItemSceneLoaded);
	}

	/// <summary>
	/// Hands the selected model and the rects it needs to InputItemController, registers this
	/// page's show/hide callbacks, and slides rectBase left by 30% of its width, for example to
	/// -112.5 for a width of 375.
	/// </summary>
	private void CallbackInputItemSceneLoaded(GameObject objRoot)
	{
		Debug.Log("CallbackInputItemSceneLoaded:" + objRoot.name);
		InputItemController controller = objRoot.GetComponent<InputItemController>();
		controller.canvCtrl = GetComponentInParent<CanvasController>();
		controller.itemMdl = selectedItemModel;
		controller.targetDragRectUnder = rectBase;
		controller.rectMenuItem = controller.canvCtrl.GetFooterMenuRect();
		controller.canvasUnder = GetComponent<Canvas>();
			
		controller.Show(OnCompleteInputItemCanvasShown, OnCalledInputItemCanvasHide, OnCompleteInputItemCanvasHidden);
		LeanTween.moveX(rectBase, -rectBase.rect.width * 0.3f, GlobalDefine.DF_ANITIME_MOVE_BGPAGE);
		GetComponentInParent<CanvasController>().MoveLeftFooterMenu();
	}
	/// <summary>
	/// Once the input canvas fully covers the page, this canvas and the footer menu are turned off.
	/// </summary>
	private void OnCompleteInputItemCanvasShown()
	{
		GetComponent<Canvas>().enabled = false;
		GetComponentInParent<CanvasController>().OnOffFooterMenu(false);
	}

	/// <summary>
	/// Re-enables the canvas but keeps input blocked until rectBase slides back. Code 1 or 2
	/// rebuilds the list and flags search results for reset; other nonzero codes only rebuild after
	/// an add, and 0 leaves the list as is.
	/// </summary>
	private void OnCalledInputItemCanvasHide(int flgDataUpdated)
	{
		GetComponent<Canvas>().enabled = true;
		GetComponent<GraphicRaycaster>().enabled = false;
		isItemInputBack = true;
		if (isAddClicked && flgDataUpdated != 0) {
            SetValues(false);
			if (!SettingData.Instance.isNewItemOrderHead) {
				// When new items go at the tail, scrolls to the bottom 0.1 s later. The target is
				// content height minus viewport height, for example 1800 − 1200 = 600, and nothing
				// moves when the content is shorter than the viewport.
				LeanTween.delayedCall(scrollSpeedRGrip, () => {
					
					float posY = (rectContent.sizeDelta.y - rectScrollViewPort.rect.height);
					Debug.Log("rectContent.sizeDelta.y:" + rectContent.sizeDelta.y + " rectScrollViewPort.rect.height:" + rectScrollViewPort.rect.height + " posY:" + posY);
					if (0 < posY) {
						Vector2 tmpPos = rectContent.anchoredPosition;
						tmpPos.y = posY;
						rectContent.anchoredPosition = tmpPos;
					}
				});
			}
        }
		else if (flgDataUpdated == 1) {
			SetValues(false);
			DataManager.Instance.isResetSerchResult = true;
		}
		else if (flgDataUpdated == 2) {
			SetValues(false);
			DataManager.Instance.isResetSerchResult = true;
		}

		LeanTween.moveX(rectBase, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete(() => {
			 GetComponent<GraphicRaycaster>().enabled = true;
		});
		GetComponentInParent<CanvasController>().MoveBackFooterMenu();
	}

	/// <summary>
	/// Unloads the additive scene only after its hide animation has completed.
	/// </summary>
	private void OnCompleteInputItemCanvasHidden()
	{
		AppManager.Instance.UnloadSceneAdditived("InputItemScene");
	}

	/// <summary>
	/// Calls SetContent on every row currently under the list container. AllItemCellSetContent does
	/// the same for grid cells.
	/// </summary>
	private void AllItemRowSetContent() {
		InventoryItemRow[] arrInvRow = tfContent.GetComponentsInChildren<InventoryItemRow>();
		foreach (InventoryItemRow row in arrInvRow) {
			row.SetContent();
		}
	}
	private void AllItemCellSetContent() {
		InventoryItemCell[] arrInvCell = tfContentGrid.GetComponentsInChildren<InventoryItemCell>();
		foreach (InventoryItemCell cell in arrInvCell) {
			cell.SetContent();
		}
	}

	/// <summary>
	/// Does nothing at the root or when the folder model is missing. The capture and animation run
	/// before iCurrentParentID moves to the parent, and SetValues then pops the saved offset
	/// because isMoveBack is set.
	/// </summary>
	public void OnClickBack()
	{
		Debug.Log("OnClickBack");
		if (iCurrentParentID != 0) {
			TreeCntModel cntModel = DataManager.Instance.GetCntModel(iCurrentParentID);
			if (cntModel != null) {
				isMoveBack = true;
				// List view always animates. Grid view animates only for the slide-grip path, so a
				// tapped back in grid view just swaps content.
				if (SettingData.Instance.lastListThumb == 0) {
					if (isSlideMode) {
						TakeCaptureForSlideMove();
						MoveGroupOutForSlide();
					}
					else {
						TakeCaptureForSlideMove();
						MoveGroupOut();
					}
				}
				else {
					if (isSlideMode) {
						TakeCaptureForSlideMove();
						MoveGroupOutForSlide();
					}
				}

				// Kept so CancelSlideDragMove can return to this folder.
				iTmpCurrentParentID = iCurrentParentID;
				iCurrentParentID = cntModel.iParentItemID;
				SetValues();
			}
		}
	}

	private void SetActiveCaptureCanvasAndCamera(bool isOn)
	{
		cameraForCapt.gameObject.SetActive(isOn);
		objCanvasForCapture.SetActive(isOn);
		rectCanvasForCapt.gameObject.SetActive(isOn);
	}

	/// <summary>
	/// Clones the active content onto the capture canvas and renders the capture camera once into a
	/// temporary RenderTexture. It then reads the pixels into a new Texture2D, restores the
	/// camera's previous target, and swaps the result into imgCapture. The size comes from the
	/// marker screen points: min (0,100) and max (750,1234) give a 750×1134 texture.
	/// </summary>
	private void TakeCaptureForSlideMove()
	{
		SetActiveCaptureCanvasAndCamera(true);

		Transform tfTarget = SettingData.Instance.lastListThumb == 0 ? tfContent : tfContentGrid;
		GameObject objContentCpy = Instantiate(tfTarget.gameObject, rectCanvasForCapt.transform);

		Vector2 posMin = RectTransformUtility.WorldToScreenPoint(cameraForCapt, rectMinPos.position);
		Vector2 posMax = RectTransformUtility.WorldToScreenPoint(cameraForCapt, rectMaxPos.position);

		Rect rectScreen = new Rect(posMin.x, posMin.y, posMax.x - posMin.x, posMax.y - posMin.y);

		// Texture2Dを生成.
		Texture2D tex = new Texture2D((int)rectScreen.width, (int)rectScreen.height, TextureFormat.RGB24, false);
		RenderTexture renderTexture = new RenderTexture((int)rectScreen.width, (int)rectScreen.height, 24);

		RenderTexture targetTexture = cameraForCapt.targetTexture;
		cameraForCapt.targetTexture = renderTexture;
		cameraForCapt.Render();
		cameraForCapt.targetTexture = targetTexture;
		// ReadPixels reads from RenderTexture.active, so this must be set immediately before the
		// read and cleared after it.
		RenderTexture.active = renderTexture;
		tex.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height),0,0);
		tex.Apply();
		RenderTexture.active = null;

		Destroy(renderTexture);

		// Frees the previous capture first, because runtime-created textures are not released
		// until they are destroyed.
		DestroyCaptureTexture();

		imgCapture.texture = tex;

		Destroy(objContentCpy);
		SetActiveCaptureCanvasAndCamera(false);
	}

	private void DestroyCaptureTexture()
	{
		if (imgCapture.texture != null) {
			Destroy(imgCapture.texture);
			imgCapture.texture = null;
		}
	}

	// フォルダ追加
	public void OnClickFolderPlus() {
		Debug.Log("OnClickFolderPlus");
		selectedItemModel = new ItemModel();
		selectedItemModel.SetDefaultValuesForGroup();
		selectedItemModel.iParentItemID = iCurrentParentID;
		selectedItemModel.iItemOrder = GetNewItemOrder();
		selectedItemModel.isEditMode = false;
		isAddClicked = true;
		ShowInputItemScene();
	}
	// アイテム追加
	public void OnClickAddItem() {
		Debug.Log("OnClickAddItem");
		// When the registration limit is reached, shows the limit dialog instead of opening the
		// input scene.
		if (DataManager.Instance.IsLimitRegister()) {
			CanvasController cntrl = GetComponentInParent<CanvasController>();
			cntrl.ShowDialogItemRegistLimit();
			return;
		}
		selectedItemModel = new ItemModel();
		selectedItemModel.SetDefaultValues();
		selectedItemModel.iParentItemID = iCurrentParentID;
		selectedItemModel.iItemOrder = GetNewItemOrder();
        selectedItemModel.isEditMode = false;
		isAddClicked = true;
		ShowInputItemScene();
	}

	/// <summary>
	/// Returns one less than the lowest existing order when new items go at the head, or one more
	/// than the highest otherwise, and 0 for an empty list. For orders 3, 7 and 5, this gives 2 for
	/// the head or 8 for the tail.
	/// </summary>
	private int GetNewItemOrder() {
		if (listItem.Count == 0) {
			return 0;
		}
		bool isNewItemOrderHead = SettingData.Instance.isNewItemOrderHead;
		int iItemOrder = isNewItemOrderHead ? 9999999 : -9999999;
		foreach (ItemModel item in listItem) {
			if (isNewItemOrderHead) {
				if (item.iItemOrder < iItemOrder) {
					iItemOrder = item.iItemOrder;
				}
			} else {
				if (iItemOrder < item.iItemOrder) {
					iItemOrder = item.iItemOrder;
				}
			}
		}
		return isNewItemOrderHead ? (iItemOrder - 1) : (iItemOrder + 1);
	}

	// 編集モードへ
	public void OnClickEdit()
	{
		ChangeEditMode(true);
		isEdited = false;
		SetEnableButtonSwitchListThumbAndSort(false);
		if (SettingData.Instance.lastListThumb == 0) {
			InventoryItemRow[] arrInvRow = tfContent.GetComponentsInChildren<InventoryItemRow>();
			foreach (InventoryItemRow row in arrInvRow) {
				row.SetEditMode(true);
			}
		}
		else {
			InventoryItemCell[] arrInvCell = tfContentGrid.GetComponentsInChildren<InventoryItemCell>();
			foreach (InventoryItemCell cell in arrInvCell) {
				cell.SetEditMode(true);
			}
		}
	}
	// 編集モード終了
	public void OnClickEditDone()
	{
		ChangeEditMode(false);
		SetEnableButtonSwitchListThumbAndSort(true);
		if (SettingData.Instance.lastListThumb == 0) {
			InventoryItemRow[] arrInvRow = tfContent.GetComponentsInChildren<InventoryItemRow>();
			foreach (InventoryItemRow row in arrInvRow) {
				row.SetEditMode(false);
				if (isEdited) {
					row.SetNewOrder(row.transform.GetSiblingIndex());
				}
			}
			if (isEdited) {
				InventoryItemCell[] arrInvCell = tfContentGrid.GetComponentsInChildren<InventoryItemCell>();
				foreach (InventoryItemCell cell in arrInvCell) {
					cell.CheckDelAndOrderAndUpdateSelf();
				}
				// With no cells to update, the next list/grid switch must re-query instead of
				// reusing listItem.
				if (arrInvCell.Length == 0) {
					isReloadDataBase = true;
				}
			}
		}
		else {
			InventoryItemCell[] arrInvCell = tfContentGrid.GetComponentsInChildren<InventoryItemCell>();
			foreach (InventoryItemCell cell in arrInvCell) {
				cell.SetEditMode(false);
			}
		}

		if (isEdited) {
			DataManager.Instance.UpdateItemsOrderAndDelete(listItem);
			DataManager.Instance.ReloadTree();
			SetSubHeader();
			CountAndSetBadge();
			DataManager.Instance.isResetSerchResult = true;
		}
	}

	/// <summary>
	/// While editing, back, add and the slide grip are disabled, so the folder cannot change under
	/// an unsaved reorder.
	/// </summary>
	private void ChangeEditMode(bool isEditOn)
	{
		isEditMode = isEditOn;
		if (isEditMode) {
			btnEdit.gameObject.SetActive(false);
			btnEditDone.gameObject.SetActive(true);
			btnBack.interactable = false;
			btnGroupAdd.interactable = false;
			btnItemAdd.interactable = false;
			slideGrip.gameObject.SetActive(false);
		} else {
			btnEdit.gameObject.SetActive(true);
			btnEditDone.gameObject.SetActive(false);
			btnBack.interactable = true;
			btnGroupAdd.interactable = true;
			btnItemAdd.interactable = true;
			slideGrip.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Places the list one width to the right and eases it in over the capture of the old folder.
	/// The capture drifts left by 30% and dims to 0.94 white, and sibling index 0 puts it behind
	/// the list. On completion, the capture is freed and hidden, input is restored and the
	/// background is cleared.
	/// </summary>
	public void MoveGroupIn()
	{
		GetComponent<GraphicRaycaster>().enabled = false;

		RectTransform rTarget = scrollRect.GetComponent<RectTransform>();
		Vector2 pos = rTarget.anchoredPosition;
		pos.x = rTarget.rect.width;
		rTarget.anchoredPosition = pos;
		imgScrollRectBG.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

		LeanTween.moveX(rTarget, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setEaseOutQuad().setOnComplete(() => {
			LeanTween.cancel(animeIDForBGImage);
			DestroyCaptureTexture();
			imgCapture.gameObject.SetActive(false);
			GetComponent<GraphicRaycaster>().enabled = true;
			imgScrollRectBG.color = Color.clear;
		});

		imgCapture.gameObject.SetActive(true);
		RectTransform rImage = imgCapture.GetComponent<RectTransform>();
		rImage.anchoredPosition = new Vector2(0, rImage.anchoredPosition.y);

		animeIDForBGImage = LeanTween.moveX(rImage, -rImage.rect.width * 0.3f, GlobalDefine.DF_ANITIME_MOVE_BGPAGE).id;
		imgCapture.color = Color.white;
		LeanTween.color(rImage, 0.94f * Color.white, GlobalDefine.DF_ANITIME_MOVE_BGCOLOR);

		imgCapture.transform.SetSiblingIndex(0);
	}

	/// <summary>
	/// Reverse of MoveGroupIn for the active view. The new content starts 30% left and moves to 0,
	/// the capture of the child folder slides right by its full width, and the overlay fades from 1
	/// to 0 before being deactivated.
	/// </summary>
	public void MoveGroupOut()
	{
		ScrollRect tgtScrollRect = SettingData.Instance.lastListThumb == 0 ? scrollRect : scrollRectGrid;
		Image tgtImgScrollRectBG = SettingData.Instance.lastListThumb == 0 ? imgScrollRectBG : imgScrollRectBGGrid;
		CanvasGroup tgtCanvGp =  SettingData.Instance.lastListThumb == 0 ? canvGpOverForSlideMove : canvGpOverForSlideMoveGrid;

		GetComponent<GraphicRaycaster>().enabled = false;

		RectTransform rTarget = tgtScrollRect.GetComponent<RectTransform>();
		Vector2 pos = rTarget.anchoredPosition;
		pos.x = -rTarget.rect.width * 0.3f;
		rTarget.anchoredPosition = pos;
		tgtImgScrollRectBG.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

		LeanTween.moveX(rTarget, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete(() => {
			GetComponent<GraphicRaycaster>().enabled = true;
			tgtImgScrollRectBG.color = Color.clear;
		});

		imgCapture.gameObject.SetActive(true);
		RectTransform rImage = imgCapture.GetComponent<RectTransform>();
		rImage.anchoredPosition = new Vector2(0, rImage.anchoredPosition.y);

		LeanTween.moveX(rImage, rImage.rect.width, GlobalDefine.DF_ANITIME_MOVE_OVPAGE).setOnComplete(() => {
			DestroyCaptureTexture();
			imgCapture.gameObject.SetActive(false);
		});
		imgCapture.color = Color.white;

		imgCapture.transform.SetSiblingIndex(2);

		tgtCanvGp.gameObject.SetActive(true);
		tgtCanvGp.alpha = 1.0f;
		LeanTween.alphaCanvas(tgtCanvGp, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete(() => {
			tgtCanvGp.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Sets up the same starting positions as MoveGroupOut but starts no tweens, because the
	/// slide-grip drag moves them. Input stays disabled until SetNormalListPos runs.
	/// </summary>
	private void MoveGroupOutForSlide()
	{
		ScrollRect tgtScrollRect = SettingData.Instance.lastListThumb == 0 ? scrollRect : scrollRectGrid;
		Image tgtImgScrollRectBG = SettingData.Instance.lastListThumb == 0 ? imgScrollRectBG : imgScrollRectBGGrid;
		CanvasGroup tgtCanvGp =  SettingData.Instance.lastListThumb == 0 ? canvGpOverForSlideMove : canvGpOverForSlideMoveGrid;

		GetComponent<GraphicRaycaster>().enabled = false;

		RectTransform rTarget = tgtScrollRect.GetComponent<RectTransform>();
		Vector2 pos = rTarget.anchoredPosition;
		pos.x = -rTarget.rect.width * 0.3f;
		rTarget.anchoredPosition = pos;
		tgtImgScrollRectBG.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);

		imgCapture.gameObject.SetActive(true);
		RectTransform rImage = imgCapture.GetComponent<RectTransform>();
		rImage.anchoredPosition = new Vector2(0, rImage.anchoredPosition.y);
		imgCapture.color = Color.white;

		imgCapture.transform.SetSiblingIndex(2);

		tgtCanvGp.gameObject.SetActive(true);
		tgtCanvGp.alpha = 1.0f;
	}

	/// <summary>
	/// Finishes any edit, which saves a pending reorder, before rebuilding.
	/// </summary>
	public void RefreshList()
	{
		if (isEditMode) {
			OnClickEditDone();
		}
		SetValues();	
		isRefleshList = false;
	}

	/// <summary>
	/// Jumps straight to a folder. The saved offsets are cleared because they belong to the
	/// previous navigation path.
	/// </summary>
	public void ChangeCurrentAndShow(int parentID)
	{
		iCurrentParentID = parentID;
		isRefleshList = true;
		stackPrevContentPosY.Clear();
		stackPrevContentPosYGrid.Clear();
		RefreshList();
	}

	/// <summary>
	/// Passes the count returned by SelectItemListForCheckList to the parent CanvasController as
	/// the badge number.
	/// </summary>
	private void CountAndSetBadge()
	{
		int iCntCheck;
		DataManager.Instance.SelectItemListForCheckList(out iCntCheck, true, 0);
		CanvasController cc = GetComponentInParent<CanvasController>();
		cc.SetBadgeNumber(iCntCheck);
	}

	// コンテンツ上をドラッグ
	public void OnPotentialDragInScrollView()
	{
		Debug.Log("OnPotentialDragInScrollView");
		if (targetDelConfirmRow != null) {
			flagEndDelConfirmDelay = true;
			InventoryItemRow tgtRow = targetDelConfirmRow;
			LeanTween.delayedCall (waitTimeEndDelConfirm, () => {
				if (flagEndDelConfirmDelay) {
					if (!tgtRow.isConfirmGroupDelete) {
						tgtRow.EndDelConfirm(true);
					}
					flagEndDelConfirmDelay = false;
					targetDelConfirmRow = null;
				}
			});
		}
	}

	/// <summary>
	/// While a row is being gripped, drag start and end on the scroll view are forwarded to that
	/// row's GripEventRecver.
	/// </summary>
	public void OnBeginDragInScrollView()
	{
		Debug.Log("OnBeginDragInScrollView");
		if (isGripMode) {
			GripEventRecver grip = rectDragItem.GetComponentInChildren<GripEventRecver>();
			grip.SetDragingFlag();
		}
	}

	public void OnEndDragInScrollView()
	{
		Debug.Log("OnEndDragInScrollView");
		if (isGripMode) {
			GripEventRecver grip = rectDragItem.GetComponentInChildren<GripEventRecver>();
			grip.OnPointerUpInScroll();
		}
	}

	/// <summary>
	/// In grip mode, treats the pointer's screen position as a world point in tfContent space and
	/// moves the dragged row's Y to it. It then re-slots the other rows and, using viewport-local
	/// Y, sets the auto-scroll rate.
	/// </summary>
	public void OnDragInScrollView(BaseEventData baseEventData)
	{
		if (isGripMode) {
			Vector2 posInScrollView = (Vector2)tfContent.InverseTransformPoint(((PointerEventData)baseEventData).position);
			Vector2 posRectDrag = rectDragItem.anchoredPosition;
			posRectDrag.y = posInScrollView.y;
			rectDragItem.anchoredPosition = posRectDrag;
			CheckAndMoveItems(posInScrollView.y);
			Vector2 posInScrollViewPortRect = (Vector2)rectScrollViewPort.transform.InverseTransformPoint(((PointerEventData)baseEventData).position);
			CheckScroll(posInScrollViewPortRect.y);
		}
	}

	/// <summary>
	/// Only one row may confirm a delete at a time. Any pending delayed close is cancelled, and the
	/// previous row is closed immediately.
	/// </summary>
	public void SetDelConfirmModeRow(InventoryItemRow row)
	{
		if (targetDelConfirmRow != null) {
			SetOffFlagEndDelConfirm();
			targetDelConfirmRow.EndDelConfirm(false);
		}
		targetDelConfirmRow = row;
	}

	public void SetOffFlagEndDelConfirm() {
		flagEndDelConfirmDelay = false;
	}

	/// <summary>
	/// Set by grip reordering and by outside callers of SetListEdited, and read by OnClickEditDone
	/// to decide whether to save.
	/// </summary>
	private bool isEdited;
	public void SetListEdited() {
		isEdited = true;
	}

	/* ********************************* */
	// 掴み編集 ****************** //
	/* ********************************* */
	private RectTransform rectDragItem;
	private float yPosTmp;
	private float ySizeTmp;
	/// <summary>
	/// Top edge of the first row slot in content coordinates: the first row's anchored Y plus half
	/// the dragged row's height. Every slot is assumed to be ySizeTmp tall.
	/// </summary>
	private float y0IdxPos;
	private int prevTargetIndex;
	private float hPaddingTopViewPort;
	private float hPaddingBotViewPort;
	/// <summary>
	/// Largest allowed content Y, which is content height minus viewport height. It is negative
	/// when everything fits.
	/// </summary>
	private float downlimit;
	/// <summary>
	/// Content Y change applied each frame by ScrollInGripMode. Negative values move toward the
	/// top.
	/// </summary>
	private float scrollDirectionAndVolume;
	private Coroutine coroutineScrollInGripMode;
	private HashSet<int> hashIDForItemMoveAnime = new HashSet<int>();

	/// <summary>
	/// On entry, stops scrolling and layout so rows can be positioned by hand, records the row
	/// height and slot, and moves the dragged row to the end of the sibling order so it draws above
	/// the others. On exit, puts the row at its final slot, re-enables the layout to snap every row
	/// into place, and allows scrolling again one frame later.
	/// </summary>
	public void SetGripMode(bool isOn, RectTransform rectTarget, int sibIdx) {
		isGripMode = isOn;
		VerticalLayoutGroup vLayoutGp = tfContent.GetComponent<VerticalLayoutGroup>();
		if (isGripMode) {
			scrollRect.vertical = false;
			vLayoutGp.enabled = false;
			rectDragItem = rectTarget;
			yPosTmp = rectDragItem.anchoredPosition.y;

			ySizeTmp = rectDragItem.rect.size.y;
			prevTargetIndex = sibIdx;
			InventoryItemRow[] arrInvRow = tfContent.GetComponentsInChildren<InventoryItemRow>();
			if (arrInvRow.Length == 0) {
				y0IdxPos = 0;
			}
			else {
				// GetComponentInChildren checks the object itself first, so this is the first
				// row's own RectTransform.
				y0IdxPos = arrInvRow[0].GetComponentInChildren<RectTransform>().anchoredPosition.y + ySizeTmp / 2;
			}
			Debug.Log("yPosTmp:" + yPosTmp + " ySizeTmp:" + ySizeTmp + " y0IdxPos:" + y0IdxPos);

			// ドラッグ中アイテムを一番上へ
			rectDragItem.SetSiblingIndex(arrInvRow.Length);

			hPaddingTopViewPort = vLayoutGp.padding.top;
			hPaddingBotViewPort = vLayoutGp.padding.bottom;
			scrollDirectionAndVolume = 0;
			downlimit = rectContent.sizeDelta.y - rectScrollViewPort.rect.height;
			coroutineScrollInGripMode = StartCoroutine(ScrollInGripMode());
		} else {
			rectDragItem.SetSiblingIndex(prevTargetIndex);
			rectDragItem = null;
			CancelAllMoveItemAnimation();
			StopCoroutine(coroutineScrollInGripMode);
			vLayoutGp.enabled = true;
			StartCoroutine(ScrollOnDelay());
		}
	}

	IEnumerator ScrollOnDelay() {
		yield return null;
		scrollRect.vertical = true;
	}

	/// <summary>
	/// Because the dragged row is the last sibling, arrInvRow lists the other rows in slot order
	/// followed by the dragged one. The target slot is the first whose bottom edge lies below the
	/// pointer. With y0IdxPos −20, height 100 and a pointer at −250, slots 0 and 1 end above −250,
	/// so the target is 2. Rows between the old and new slots are tweened one slot up or down.
	/// </summary>
	private void CheckAndMoveItems(float yPosDrag) {
		if (y0IdxPos < yPosDrag) {
			return;
		}
		InventoryItemRow[] arrInvRow = tfContent.GetComponentsInChildren<InventoryItemRow>();
		// まず移動先のインデックスを確認
		int iIdxDest = -1;
		for (int i = 0; i < arrInvRow.Length; i++) {
			if (y0IdxPos - ySizeTmp * (i + 1) < yPosDrag) {
				iIdxDest = i;
				break;
			}
		}
		if (iIdxDest == -1) {
			iIdxDest = arrInvRow.Length - 1;
		}

		// 移動あり？
		if (prevTargetIndex == iIdxDest) {
			return;
		} else if (prevTargetIndex < iIdxDest) {
			// 下移動
			for (int i = prevTargetIndex + 1; i <= iIdxDest; i++) {
				RectTransform rItem = arrInvRow[i - 1].GetComponent<RectTransform>();
				int animeItemMoveId = LeanTween.moveY(rItem, (y0IdxPos - ySizeTmp * (i - 1)) - (ySizeTmp / 2), animeTimeMoveItem).id;
				hashIDForItemMoveAnime.Add(animeItemMoveId);
			}
			prevTargetIndex = iIdxDest;
			SetListEdited();
		} else if (iIdxDest < prevTargetIndex) {
			// 上移動
			for (int i = iIdxDest; i < prevTargetIndex; i++) {
				RectTransform rItem = arrInvRow[i].GetComponent<RectTransform>();
				int animeItemMoveId = LeanTween.moveY(rItem, (y0IdxPos - ySizeTmp * (i + 1)) - (ySizeTmp / 2), animeTimeMoveItem).id;
				hashIDForItemMoveAnime.Add(animeItemMoveId);
			}
			prevTargetIndex = iIdxDest;
			SetListEdited();
		}
	}

	/// <summary>
	/// Pointer Y is in viewport space, where the code treats 0 as the top edge and −height as the
	/// bottom. Inside the top padding band the rate is negative: with padding 50 at y −20, the rate
	/// is −0.1 × 30 = −3 per frame. The bottom band mirrors this, and between the bands the rate is
	/// 0.
	/// </summary>
	private void CheckScroll(float yPosDrag) {
		if (-hPaddingTopViewPort < yPosDrag) {
			scrollDirectionAndVolume = -scrollSpeedRGrip * (yPosDrag + hPaddingTopViewPort);
		}
		else if (yPosDrag < -rectScrollViewPort.rect.height + hPaddingBotViewPort) {
			scrollDirectionAndVolume = scrollSpeedRGrip * (-yPosDrag + (-rectScrollViewPort.rect.height + hPaddingBotViewPort));
		}
		else {
			scrollDirectionAndVolume = 0.0f;
		}
	}

	/// <summary>
	/// Applies the rate every frame, clamped to 0…downlimit, or held at 0 when the content is
	/// shorter than the viewport. It runs until SetGripMode(false) stops it.
	/// </summary>
	IEnumerator ScrollInGripMode() {
		while (true) {
			yield return null;
			if (scrollDirectionAndVolume != 0) {
				Vector2 pos = rectContent.anchoredPosition;
				pos.y += scrollDirectionAndVolume;
				if (pos.y < 0) {
					pos.y = 0;
				}
				else if (downlimit < pos.y) {
					if (downlimit < 0) {
						pos.y = 0;
					}
					else {
						pos.y = downlimit;
					}
				}
				rectContent.anchoredPosition = pos;
			}
		}
	}

	private void CancelAllMoveItemAnimation() {
		foreach (int id in hashIDForItemMoveAnime) {
			LeanTween.cancel(id);
		}
		hashIDForItemMoveAnime.Clear();
	}

	// リスト・サムネイル切り替え
	public void OnClickSwitchListThumb(int sw) {
		SettingData.Instance.SetAndSaveKeyLastListThumb(sw);
		if (SettingData.Instance.lastListThumb == 0) {
			AllItemRowSetContent();
		} else {
			AllItemCellSetContent();
		}
		SetValues(true);
	}
	// リスト・サムネイル要素切り替え
	private void SetSwitchListThumb() {
		bool isListState = (SettingData.Instance.lastListThumb == 0);
		btnSwitchList.gameObject.SetActive(isListState);
		btnSwithThumb.gameObject.SetActive(!isListState);
	}

	private void SetEnableButtonSwitchListThumbAndSort(bool isOn) {
		btnSwitchList.interactable = isOn;
		btnSwithThumb.interactable = isOn;
		chgbtnSort.SetInteractable(isOn);
	}

	/// <summary>
	/// Saving the sort index triggers a full rebuild, which re-sorts the list and returns the
	/// scroll to the top.
	/// </summary>
	private void OnClickSort(int idx) {
		Debug.Log("OnClickSort" + idx);
		SettingData.Instance.SetAndSaveKeyLastSortIndex(idx);
		SetValues();
	}

	/// <summary>
	/// Index 0 keeps DataManager's order and is the only one that allows editing. Index 1 sorts
	/// names ascending and index 2 descending, using culture-sensitive string.Compare, and
	/// List.Sort gives no fixed order for equal names. Other indexes change nothing.
	/// </summary>
	private void DoSort() {
		if (SettingData.Instance.lastSortIndex == 0) {
			btnEdit.interactable = true;
		} else if (SettingData.Instance.lastSortIndex == 1) {
			btnEdit.interactable = false;
			listItem.Sort((ItemModel item1, ItemModel item2) =>
				{
					return string.Compare(item1.sItemName, item2.sItemName);
				}
			);
		} else if (SettingData.Instance.lastSortIndex == 2) {
			btnEdit.interactable = false;
			listItem.Sort((ItemModel item1, ItemModel item2) =>
				{
					return string.Compare(item2.sItemName, item1.sItemName);
				}
			);
		}
	}

	/// <summary>
	/// Runs only inside a subfolder and outside edit mode. OnClickBack captures the child folder,
	/// sets up MoveGroupOutForSlide and rebuilds the parent, so the under-rect's starting X (−30%
	/// of width) is read only afterwards.
	/// </summary>
	private void SlideGripCallbackOnDragStarted() {
		if (iCurrentParentID != 0 && !isEditMode) {
			isSlideMode = true;
			DataManager.Instance.isDragSlideMoving = true;

			targetDragRect = imgCapture.GetComponent<RectTransform>();
			targetDragRectUnder = SettingData.Instance.lastListThumb == 0 ? scrollRect.GetComponent<RectTransform>() : scrollRectGrid.GetComponent<RectTransform>();
			OnClickBack();
			fXUnderInit = targetDragRectUnder.anchoredPosition.x;
		}
	}
	float fXUnderInit;
	/// <summary>
	/// The capture follows the finger, while the list below moves at 30% of the finger's distance.
	/// For a width of 400, the list starts at −120 and reaches 0 when fX is 400.
	/// </summary>
	private void SlideGripCallbackOnDrag(float fX) {
		if (isSlideMode) {
			targetDragRect.anchoredPosition = new Vector2(fX, targetDragRect.anchoredPosition.y);
			targetDragRectUnder.anchoredPosition = new Vector2(fXUnderInit + fX * 0.3f, targetDragRectUnder.anchoredPosition.y);
		}
	}

	/// <summary>
	/// Committing slides the capture fully off to the right, settles the list, and fills in the
	/// header, back button and badge that SetValues skipped during the drag. Otherwise the slide is
	/// undone.
	/// </summary>
	private void SlideGripCallbackOnDragEnd(bool isBack) {
		if (isSlideMode) {
			isSlideMode = false;
			DataManager.Instance.isDragSlideMoving = false;

			if (isBack) {
				LeanTween.moveX(targetDragRect, targetDragRect.rect.width, scrollSpeedRGrip);
				SetNormalListPos(true);
				SetBackFolderName();
				SetSubHeader();
				CountAndSetBadge();
			} else {
				// Cleared here because OnClickBack sets it, and it stays set if that rebuild found
				// no saved offset to pop.
				isMoveBack = false;
				CancelSlideDragMove();
			}
		}
	}

	/// <summary>
	/// Restores the stack depth that OnClickBack's rebuild used up. The value pushed is the parent
	/// folder's current offset, which a later back will restore. After the capture returns to 0,
	/// the child folder is rebuilt from the top and the overlays are removed.
	/// </summary>
	private void CancelSlideDragMove() {
		if (SettingData.Instance.lastListThumb == 0) {
			Debug.Log("yyyyyyyyyyyyyyy:" + tfContent.GetComponent<RectTransform>().anchoredPosition.y);
			stackPrevContentPosY.Push(tfContent.GetComponent<RectTransform>().anchoredPosition.y);
			stackPrevContentPosYGrid.Push(0);
		}
		else {
			stackPrevContentPosY.Push(0);
			stackPrevContentPosYGrid.Push(tfContentGrid.GetComponent<RectTransform>().anchoredPosition.y);
		}

		LeanTween.moveX(targetDragRect, 0f, scrollSpeedRGrip).setOnComplete(() => {
			iCurrentParentID = iTmpCurrentParentID;
			SetValues();
			SetNormalListPos();
		});
	}

	/// <summary>
	/// Brings the active view's X back to 0, either over 0.1 s or at once. It then restores input,
	/// clears the background, frees the capture and hides the overlay.
	/// </summary>
	private void SetNormalListPos(bool isAnime = false) {
		RectTransform rTarget = SettingData.Instance.lastListThumb == 0 ? scrollRect.GetComponent<RectTransform>() : scrollRectGrid.GetComponent<RectTransform>();
		Image tgtImgScrollRectBG = SettingData.Instance.lastListThumb == 0 ? imgScrollRectBG : imgScrollRectBGGrid;
		CanvasGroup tgtCanvGp =  SettingData.Instance.lastListThumb == 0 ? canvGpOverForSlideMove : canvGpOverForSlideMoveGrid;
		if (isAnime) {
			LeanTween.moveX(rTarget, 0f, scrollSpeedRGrip).setOnComplete(() => {
				GetComponent<GraphicRaycaster>().enabled = true;
				tgtImgScrollRectBG.color = Color.clear;
				DestroyCaptureTexture();
				imgCapture.gameObject.SetActive(false);
				tgtCanvGp.gameObject.SetActive(false);
			});
		} else {
			rTarget.anchoredPosition = new Vector2(0, rTarget.anchoredPosition.y);
			GetComponent<GraphicRaycaster>().enabled = true;
			tgtImgScrollRectBG.color = Color.clear;
			DestroyCaptureTexture();
			imgCapture.gameObject.SetActive(false);
			tgtCanvGp.gameObject.SetActive(false);
		}
	}
}
