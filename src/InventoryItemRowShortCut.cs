/*
 * Shows an inventory entry as a read-only list row with an optional shortcut button, without the
 * edit, delete or reorder behavior of InventoryItemRow. SetValues stores the model, two click
 * callbacks and whether the shortcut button appears. SetContent draws them once Start has run. Row
 * clicks and shortcut clicks each pass the model and this row to their own callback.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class InventoryItemRowShortCut : MonoBehaviour
{
	[SerializeField] RawImage imgThumb;
	[SerializeField] GameObject objGridline;
	[SerializeField] Text textName;

	[SerializeField] Text textNumOfItem;
	[SerializeField] Text textUnit;
	[SerializeField] Text textDateCapt;
	[SerializeField] Text textBaseDate;

	[SerializeField] RectTransform rectCellContent;
	[SerializeField] GameObject objShortCutButton;

	const float animeTime = 0.2f;

	ItemModel itemData;
	Action<ItemModel, InventoryItemRowShortCut> CallbackOnClickItem;
	Action<ItemModel, InventoryItemRowShortCut> CallbackOnClickShortCut;

	bool isShortCutButtonOn = false;

	/// <summary>
	/// Guards SetContent so values given before Start are drawn by Start instead.
	/// </summary>
	bool isStarted = false;

	Texture2D texThumb;

	void Start()
	{
		isStarted = true;

		if (SettingData.Instance.isGridlineInListView) {
			objGridline.SetActive(true);
		} else {
			Destroy(objGridline);
		}

		SetContent();
	}


	public void SetValues(ItemModel itemData,
	                      Action<ItemModel, InventoryItemRowShortCut> callback,
	                      Action<ItemModel, InventoryItemRowShortCut> shortCut,
		bool isShortCutButtonOn)
	{
		this.itemData = itemData;
		CallbackOnClickItem = callback;
		CallbackOnClickShortCut = shortCut;
		this.isShortCutButtonOn = isShortCutButtonOn;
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
		// With the button off, the content's offset and size delta are zeroed so it spans the row.
		// With the button on, the layout is left unchanged.
		if (this.isShortCutButtonOn == false) {
			objShortCutButton.SetActive(false);
			rectCellContent.anchoredPosition = Vector2.zero;
			rectCellContent.sizeDelta = Vector2.zero;
		}
		// A missing icon texture leaves the previous thumbnail in place.
		texThumb = DataManager.Instance.GetIconTextureWithID(itemData.iIconID, true, true);
		if (texThumb != null) {
			imgThumb.texture = texThumb;
		}

		// Only item-type entries fill in the labels. Other types, such as folders, show just the
		// icon.
		if (itemData.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM) {
			textName.text = itemData.sItemName;

			textNumOfItem.text = DataManager.Instance.ReplaceDecimalPoint(
				itemData.mNumberOfPieces.ToString(
					DataManager.GetFormatByAfterDotLen(itemData.mIncrDecr)));

			// 2 gets the warning colour, 1 the attention colour, and any other value the normal
			// text colour. The date below uses the same mapping.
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
		}
	}

	public void OnClick () 
	{
			// With no callback set, a click does nothing.
			if (CallbackOnClickItem != null) {
				CallbackOnClickItem(itemData, this);
			}
	}

	public void OnClickShortCut () 
	{
		// Calls the shortcut callback, which SetValues supplies separately from the row-click
		// callback.
		if (CallbackOnClickShortCut != null) {
			CallbackOnClickShortCut(itemData, this);
		}
	}
}
