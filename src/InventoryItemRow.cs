/*
 * Shows one inventory entry as a list row, either an item with its quantity and base date or a
 * folder with its child counts, and animates the row through edit mode, delete confirmation and
 * removal. The owning list supplies data through SetValues and toggles editing through
 * SetEditMode. Both redraw through SetContent, which does nothing until Start has run and cached
 * the resting X positions of the delete mark, grip and delete button. Every slide tween is
 * measured from those cached positions. Delete and grip actions report back to the
 * InventoryListController among the parents, which tracks the confirming row and grip reordering.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class InventoryItemRow : MonoBehaviour
{
	[SerializeField] RawImage imgThumb;
	[SerializeField] GameObject objGridline;
	[SerializeField] Text textName;

	[SerializeField] Text textNumOfItem;
	[SerializeField] Text textUnit;
	[SerializeField] Text textDateCapt;
	[SerializeField] Text textBaseDate;

	[SerializeField] Text textItemCnt;
	[SerializeField] Text textAdvCnt;		// 待ちちゅうい
	[SerializeField] Text textWarnCnt;	// 警告
	[SerializeField] Text textDateAdvCnt;
	[SerializeField] Text textDateWarnCnt;

	[SerializeField] RectTransform rectAreaCnt;
	[SerializeField] Button btnDelMark;
	[SerializeField] Button btnDelete;
	[SerializeField] GripEventRecver gripEv;

	[SerializeField] Image imgBGForGrip;

	[SerializeField] RectTransform rectCellContent;
	[SerializeField] GameObject objRightArrow;

	/// <summary>
	/// Duration in seconds shared by the fades and slides. The delete button's stretch during
	/// removal uses a shorter 0.12.
	/// </summary>
	const float animeTime = 0.2f;

	ItemModel itemData;
	Action<ItemModel, InventoryItemRow> CallbackOnClickItem;

	/// <summary>
	/// Edit mode can be requested before Start. SetContent applies the slide-in once the row has
	/// started.
	/// </summary>
	bool isEditMode = false;
	/// <summary>
	/// True from the delete mark until the confirmation ends. While it is set, a row click does
	/// nothing, and OnClickDelete only proceeds while it is set.
	/// </summary>
	bool isDeleteConfirm = false;
	bool isGripMode = false;
	/// <summary>
	/// Set just after the group-delete dialog is shown. It is cleared by either dialog outcome and
	/// by each new OnClickDelete.
	/// </summary>
	public bool isConfirmGroupDelete = false;
	/// <summary>
	/// Once DoDelete sets this, every click handler returns early, so the row cannot act again
	/// while it collapses and is destroyed.
	/// </summary>
	bool isDeleting = false;

	/// <summary>
	/// Guards SetContent and SetEditMode, because the cached positions and the rect are only
	/// prepared in Start.
	/// </summary>
	bool isStarted = false;

	Texture2D texThumb;

	void Start()
	{
		isStarted = true;
		rectThis = GetComponent<RectTransform>();

		imgBGForGrip.gameObject.SetActive(false);

		// Reads the positions set in the layout before any tween moves the controls. The edit and
		// confirm animations are offsets from these values, so they must be captured while the
		// controls are at rest.
		initDelMarkPosX = btnDelMark.GetComponent<RectTransform>().anchoredPosition.x;
		initGripPosX = gripEv.GetComponent<RectTransform>().anchoredPosition.x;
		initDeletePosX = btnDelete.GetComponent<RectTransform>().anchoredPosition.x;

		btnDelMark.gameObject.SetActive(false);
		gripEv.gameObject.SetActive(false);

		// Without gridlines the object is destroyed, not just hidden.
		if (SettingData.Instance.isGridlineInListView) {
			objGridline.SetActive(true);
		} else {
			Destroy(objGridline);
		}

		// Draws any data that arrived through SetValues before Start.
		SetContent();
		gripEv.SetCallbackGripItem (CallbackOnGripItem);
	}

	public void SetValues(ItemModel itemData, Action<ItemModel, InventoryItemRow> callback)
	{
		this.itemData = itemData;
		CallbackOnClickItem = callback;
		SetContent();
	}

	public void SetContent()
	{
		if (isStarted == false) {
			return;
		}
		if (itemData == null) {
			return;
		}
		// Each redraw hides the delete button and clears the grip flag, so a refreshed row starts
		// with no delete button and grip mode off.
		btnDelete.gameObject.SetActive(false);
		isGripMode = false;
		texThumb = DataManager.Instance.GetIconTextureWithID(itemData.iIconID, true, true);
		// When no icon texture is found, the previous thumbnail stays in place.
		if (texThumb != null) {
			imgThumb.texture = texThumb;
		}

		if (itemData.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM) {
			textName.text = itemData.sItemName;

			// The quantity is formatted with a pattern chosen from the increment step mIncrDecr,
			// then passed through ReplaceDecimalPoint for display.
			textNumOfItem.text = DataManager.Instance.ReplaceDecimalPoint(
				itemData.mNumberOfPieces.ToString(
					DataManager.GetFormatByAfterDotLen(itemData.mIncrDecr)));

			// Level codes: 2 gets the warning colour, 1 the attention colour, and any other value
			// the normal text colour. The date below uses the same mapping.
			int advWarnDiv = itemData.NormalAdvWarnValue();
			if (advWarnDiv == 2) {	// warning
				textNumOfItem.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Warning);
			} else if (advWarnDiv == 1) { // Attention
				textNumOfItem.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Attention);
			} else 	{
				textNumOfItem.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Text1);
			}

			textUnit.text = itemData.sNumerative;
			textDateCapt.text = itemData.sDateLabel;
			textBaseDate.text = DataManager.Instance.GetDateShortFormat(itemData.iBaseDate, false);

			advWarnDiv = itemData.NormalAdvWarnDate();
			if (advWarnDiv == 2) {	// warning
				textBaseDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Warning);
			} else if (advWarnDiv == 1) { // Attention
				textBaseDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Attention);
			} else 	{
				textBaseDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Text1);
			}

		} else if (itemData.iItemType == GlobalDefine.DF_ITEMTYPE_FOLDER) {
			textName.text = itemData.sItemName;
			// If there is no count model for this folder, the count labels keep whatever text they
			// had.
			TreeCntModel mdl = DataManager.Instance.GetCntModel(itemData.iItemID);
			if (mdl != null) {
				textItemCnt.text = mdl.iItemCnt.ToString();

				// Each badge's parent is shown only for a positive count, so a count of 0 hides
				// the whole badge.
				textAdvCnt.transform.parent.gameObject.SetActive((0 < mdl.iAdvCnt));
				textAdvCnt.text = mdl.iAdvCnt.ToString();
				textWarnCnt.transform.parent.gameObject.SetActive((0 < mdl.iWarnCnt));
				textWarnCnt.text = mdl.iWarnCnt.ToString();
				textDateAdvCnt.transform.parent.gameObject.SetActive((0 < mdl.iDateAdvCnt));
				textDateAdvCnt.text = mdl.iDateAdvCnt.ToString();
				textDateWarnCnt.transform.parent.gameObject.SetActive((0 < mdl.iDateWarnCnt));
				textDateWarnCnt.text = mdl.iDateWarnCnt.ToString();
			}
		}

		// SetEditMode turns editing on through this path, so the slide-in is replayed after every
		// redraw while editing.
		if (isEditMode) {
			AnimeEditModeOn();
		}
	}

	public void SetEditMode(bool isOn)
	{
		this.isEditMode = isOn;
		if (isStarted == false) {
			return;
		}

		// Turning edit mode on happens inside SetContent. Turning it off needs its own animation
		// call below.
		SetContent();

		if (isEditMode == false) {
			AnimeEditModeOff();
		}
	}

	void AnimeEditModeOn()
	{
		btnDelMark.gameObject.SetActive(true);
		gripEv.gameObject.SetActive(true);
		RectTransform rectBtn = btnDelMark.GetComponent<RectTransform>();
		RectTransform rectGrip = gripEv.GetComponent<RectTransform>();

		float posBtnDelMark = initDelMarkPosX;
		float posGripMark = initGripPosX;

		// The delete mark starts one width left of its rest position and the grip one width right,
		// then both tween back in. For example, a mark 40 wide resting at 30 starts at -10.
		rectBtn.anchoredPosition = new Vector2(initDelMarkPosX - rectBtn.rect.width, rectBtn.anchoredPosition.y);
		rectGrip.anchoredPosition = new Vector2(initGripPosX + rectGrip.rect.width, rectGrip.anchoredPosition.y);

		FadeInOut(rectBtn.gameObject, true, animeTime);
		FadeInOut(rectGrip.gameObject, true, animeTime);

		if (objRightArrow != null) {
			FadeInOut(objRightArrow, false, animeTime);
		}

		LeanTween.moveX(rectBtn, posBtnDelMark, animeTime);
		LeanTween.moveX(rectGrip, posGripMark, animeTime);

		// Moves the content 10 to the left and shrinks its sizeDelta width by 100 to make room for
		// the edit controls.
		LeanTween.moveX(rectCellContent, -10f, animeTime);

		LeanTween.size(rectCellContent, new Vector2(-100, 0), animeTime);
	}

	void AnimeEditModeOff()
	{
		RectTransform rectBtn = btnDelMark.GetComponent<RectTransform>();
		RectTransform rectGrip = gripEv.GetComponent<RectTransform>();

		float posBtnDelMark = initDelMarkPosX - rectBtn.rect.width;
		float posGripMark = initGripPosX + rectGrip.rect.width;

		FadeInOut(rectBtn.gameObject, false, animeTime);
		FadeInOut(rectGrip.gameObject, false, animeTime);

		if (objRightArrow != null) {
			FadeInOut(objRightArrow, true, animeTime);
		}

		LeanTween.moveX(rectBtn, posBtnDelMark, animeTime);
		LeanTween.moveX(rectGrip, posGripMark, animeTime);

		LeanTween.moveX(rectCellContent, 0f, animeTime);

		// The controls are deactivated only after the content has grown back, so they stay visible
		// during the fade-out.
		LeanTween.size(rectCellContent, new Vector2(0, 0), animeTime).
			setOnComplete ( () => {
				btnDelMark.gameObject.SetActive(false);
				gripEv.gameObject.SetActive(false);
			});
	}

	void AnimeDelConfirmOn()
	{
		this.isDeleteConfirm = true;
		btnDelete.gameObject.SetActive(true);

		RectTransform rectBtn = btnDelMark.GetComponent<RectTransform>();
		RectTransform rectGrip = gripEv.GetComponent<RectTransform>();
		RectTransform rectBtnDel = btnDelete.GetComponent<RectTransform>();

		// Confirmation slides the delete mark and grip 100 to the left. The delete button starts
		// 100 right of the delete mark's rest position and moves to its own rest position, and the
		// content moves to -110.
		float posBtn = initDelMarkPosX - 100f;
		float posGrip = initGripPosX - 100f;
		float posBtnDel = initDeletePosX;

		rectBtnDel.anchoredPosition = new Vector2(
			initDelMarkPosX + 100f, rectBtnDel.anchoredPosition.y);

		FadeInOut(rectBtnDel.gameObject, true, animeTime);

		LeanTween.moveX(rectBtn, posBtn, animeTime);
		LeanTween.moveX(rectGrip, posGrip, animeTime);
		LeanTween.moveX(rectBtnDel, posBtnDel, animeTime);

		LeanTween.moveX(rectCellContent, -110, animeTime);
	}

	void AnimeDelConfirmOff()
	{
		this.isDeleteConfirm = false;

		RectTransform rectBtn = btnDelMark.GetComponent<RectTransform>();
		RectTransform rectGrip = gripEv.GetComponent<RectTransform>();
		RectTransform rectBtnDel = btnDelete.GetComponent<RectTransform>();

		float posBtn = initDelMarkPosX;
		float posGrip = initGripPosX;
		// The delete button retreats 100 past its rest position. The other controls return to
		// their edit positions, and the content returns to -10, the edit-mode offset.
		float posBtnDel = initDeletePosX + 100f;

		FadeInOut(rectBtnDel.gameObject, false, animeTime);

		LeanTween.moveX(rectBtn, posBtn, animeTime);
		LeanTween.moveX(rectGrip, posGrip, animeTime);
		LeanTween.moveX(rectBtnDel, posBtnDel, animeTime);

		LeanTween.moveX(rectCellContent, -10, animeTime).
			setOnComplete( () => {
				btnDelete.gameObject.SetActive(false);
			});
	}

	void AnimeDeleteItem()
	{
		// Pushes the delete button to the end of its sibling order so it draws above the other
		// parts of the row while the row collapses.
		btnDelete.transform.SetSiblingIndex(transform.parent.childCount);

		RectTransform rectBtnDel = btnDelete.GetComponent<RectTransform>();

		FadeInOut(rectCellContent.gameObject, false, animeTime);

		// The delete button widens to the full row width over 0.12 s. Meanwhile the row shrinks to
		// zero height over 0.2 s and is then destroyed.
		LeanTween.size(rectBtnDel, new Vector2(rectThis.rect.width, 0), 0.12f);

		LeanTween.size(rectThis, new Vector2(rectThis.sizeDelta.x, 0), animeTime).
			setOnComplete( () => {
				Destroy(gameObject);
			});
	}

	void FadeInOut(GameObject obj, bool isIn, float during)
	{
		// The start alpha is forced before the tween, so every call animates from fully hidden or
		// fully shown. Objects without a CanvasGroup are left as they are.
		float initAlpha = isIn ? 0f : 1f;
		float endAlpha = isIn ? 1f : 0f;

		CanvasGroup can = obj.GetComponent<CanvasGroup>();

		if (can != null) {
			can.alpha = initAlpha;
			LeanTween.alphaCanvas(can, endAlpha, during);
		}
	}

	public void OnClick () 
	{
		if (isDeleting) {
			return;
		}
		// In edit mode a click opens the item only when no delete confirmation is showing.
		if (isEditMode) {
			if (isDeleteConfirm) {
				// nop
			} else {
				if (CallbackOnClickItem != null) {
					CallbackOnClickItem(itemData, this);
				}
			}
		} else {
			if (CallbackOnClickItem != null) {
				CallbackOnClickItem(itemData, this);
			}
		}
	}

	public void OnClickDelMark()
	{
		if (isDeleting) {
			return;
		}
		this.AnimeDelConfirmOn();
		// Requires an InventoryListController among the parents, which is told that this row is
		// now confirming.
		InventoryListController invCtrl = this.GetComponentInParent<InventoryListController>();
		invCtrl.SetDelConfirmModeRow(this);
	}

	public void OnClickDelete()
	{
		if (isDeleting) {
			return;
		}
		// Clears any leftover group-delete flag before checking the confirm state.
		this.isConfirmGroupDelete = false;
		if (isDeleteConfirm == false) {
			return;
		}
		// With the confirmation setting on, a folder that still holds items or subfolders asks
		// first. The dialog's buttons then run DoDelete or CancelDelete.
		if (SettingData.Instance.isDeleteConfirm &&
		    itemData.iItemType == GlobalDefine.DF_ITEMTYPE_FOLDER &&
		    CheckExistItemsInThisGroup()) 
		{
			AppManager.Instance.ShowCommonActionDialog (
				DataManager.Instance.GetLocalString ("Delete Group Message"),
				DataManager.Instance.GetLocalString ("Delete"),
				DoDelete, CancelDelete);
			this.isConfirmGroupDelete = true;
		} else {
			DoDelete ();
		}
	}

	bool CheckExistItemsInThisGroup()
	{
		TreeCntModel mdl = DataManager.Instance.GetCntModel(itemData.iItemID);
		// Items and folders are counted together. For example, 0 items and 1 subfolder gives 1, so
		// the folder is not empty.
		return (0 < mdl.iCurItemCnt + mdl.iCurFolderCnt);
	}

	void DoDelete()
	{
		this.isConfirmGroupDelete = false;
		InventoryListController invCtrl = 
			this.GetComponentInParent<InventoryListController>();
		// Set off Edit and After fucntion
		invCtrl.SetOffFlagEndDelConfirm();

		// The model is only flagged as deleted, and the controller is told the list changed. The
		// collapse animation then destroys this row.
		itemData.flgDel = true;
		isDeleting = true;
		invCtrl.SetListEdited();
		AnimeDeleteItem();
	}

	void CancelDelete()
	{
		Debug.Log ("CancelDelete()");
		this.isConfirmGroupDelete = false;
		this.EndDelConfirm();
	}

	/// <summary>
	/// Passing false only animates the row back and leaves the controller's confirming row
	/// untouched.
	/// </summary>
	public void EndDelConfirm(bool isCallback = true)
	{
		AnimeDelConfirmOff();
		if (isCallback) {
			InventoryListController invCtrl = 
				this.GetComponentInParent<InventoryListController>();
			invCtrl.SetDelConfirmModeRow(null);
		}
	}

	RectTransform rectThis;
	float initDelMarkPosX;
	float initGripPosX;
	float initDeletePosX;

	/// <summary>
	/// Called by the grip with its press state. It records the mode, reports it to the controller,
	/// and while gripped shows a background whose alpha is set to 0.5 after a 0.01 s delay.
	/// </summary>
	void CallbackOnGripItem(bool isOn)
	{
		Debug.Log ("CallbackOnGripItem:" + isOn);
		isGripMode = isOn;
		SetScrollEnable();
		if (isOn) {
			imgBGForGrip.gameObject.SetActive(true);
			LeanTween.delayedCall(0.01f, () => {
				Color col = imgBGForGrip.color;
				col.a = 0.5f;
				imgBGForGrip.color = col;
			});
		} else {
			imgBGForGrip.gameObject.SetActive(false);
		}
	}

	void SetScrollEnable()
	{
		InventoryListController invCtrl = 
			this.GetComponentInParent<InventoryListController>();
		if (invCtrl != null) {
			int sibIdx = this.transform.GetSiblingIndex();
			// The controller receives this row's rect and its current sibling index along with the
			// grip state.
			invCtrl.SetGripMode(isGripMode, rectThis, sibIdx);
		}
	}

	public void SetNewOrder(int i)
	{
		// Only the model's order value changes here. The row's position in the hierarchy is left
		// as it is.
		itemData.iItemOrder = i;
	}
}
