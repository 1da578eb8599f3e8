/*
 * Shows one price record, with its date, shop and value, as a list row built on BaseItemRow.
 * SetValues stores the model and click callback and redraws once Start has run. The overrides send
 * delete-mark, delete, confirm-end and grip events to the InputItemController among the parents,
 * and reordering writes the new position into the model's price order.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class PriceItemRow : BaseItemRow
{
	[SerializeField] Text textDate;
	[SerializeField] Text textShop;
	[SerializeField] Text textValue;

	public PriceModel priceMdl;
	Action<PriceItemRow> CallbackOnClickItem;

	void Start()
	{
		base.Start();
		SetContent();
	}

	public void SetValues(PriceModel priceMdl, Action<PriceItemRow> callback)
	{
		this.priceMdl = priceMdl;
		CallbackOnClickItem = callback;
		SetContent();
	}

	public void SetContent()
	{
		// Both guards must pass before the base content and labels are drawn.
		if (isStarted == false) {
			return;
		}
		if (priceMdl == null) {
			return;
		}

		base.SetContent();

		// The date is stored as a number and shown in the short date format.
		textDate.text = DataManager.Instance.GetDateShortFormat(priceMdl.iPriceDate, false);
		textShop.text = priceMdl.sPriceStore;
		textValue.text = priceMdl.sPriceValue;
	}

	public void OnClick ()
	{
		if (isDeleting) {
			return;
		}
		// While a delete confirmation shows in edit mode, a click is ignored. Otherwise the
		// callback runs and the row is marked selected.
		if (isEditMode) {
			if (isDeleteConfirm) {
				// nop
			} else {
				if (CallbackOnClickItem != null) {
					CallbackOnClickItem(this);
				}
				SetCellSelected(true);
			}
		} else {
			if (CallbackOnClickItem != null) {
				CallbackOnClickItem(this);
			}
			SetCellSelected(true);
		}
	}

	public override void CallDelMarkClicked()
	{
		InputItemController invCtrl = this.GetComponentInParent<InputItemController>();
		invCtrl.SetDelConfirmModeRow(this);
	}

	public override void CallDeleteButtonClicked()
	{
		InputItemController listCtrl = 
			this.GetComponentInParent<InputItemController>();
		// Set off Edit and After fucntion
		listCtrl.SetOffFlagEndDelConfirm();

		// Deletion only flags the model, blocks further clicks and reports the edit to the
		// controller.
		priceMdl.flgDel = true;
		isDeleting = true;
		listCtrl.SetListEdited();
	}

	public override void CallEndDelConfirm()
	{
		InputItemController invCtrl = this.GetComponentInParent<InputItemController>();
		invCtrl.SetDelConfirmModeRow(this);
	}

	public override void CallScrollEnable()
	{
		InputItemController invCtrl = 
			this.GetComponentInParent<InputItemController>();
		if (invCtrl != null) {
			// The controller receives the grip state, this row's rect and its current sibling
			// index.
			int sibIdx = this.transform.GetSiblingIndex();
			invCtrl.SetGripMode(isGripMode, rectThis, sibIdx);
		}
	}

	public override void SetNewOrder(int i)
	{
		// Only the model's price order changes here.
		priceMdl.iPriceOrder = i;
	}
}
