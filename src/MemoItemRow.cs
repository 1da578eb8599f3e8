/*
 * Shows one memo name and value as a list row built on BaseItemRow. Its overrides route the delete
 * and grip actions to the InputItemController among the parents. That includes setting or clearing
 * the confirming row, flagging the memo as deleted, reporting grip state with this row's sibling
 * index, and writing a new order into the model.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class MemoItemRow : BaseItemRow
{
	[SerializeField] Text textItemName;
	[SerializeField] Text textValue;

	public MemoModel memoMdl;
	Action<MemoItemRow> CallbackOnClickItem;

	void Start()
	{
		base.Start();
		SetContent();
	}

	public void SetValues(MemoModel memoMdl, Action<MemoItemRow> callback)
	{
		this.memoMdl = memoMdl;
		CallbackOnClickItem = callback;
		SetContent();
	}

	public void SetContent()
	{
		// Both guards must pass before the base content and labels are drawn, so data set before
		// Start waits for Start.
		if (isStarted == false) {
			return;
		}
		if (memoMdl == null) {
			return;
		}

		base.SetContent();

		this.textItemName.text = memoMdl.sMemoItemName;
		this.textValue.text = memoMdl.sMemoValue;
	}

	public void OnClick ()                                                                                                                                               
	{
		if (isDeleting) {
			return;
		}
		// In edit mode a click is ignored while a delete confirmation is showing. Otherwise the
		// callback runs and the row marks itself selected.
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
		// Requires an InputItemController among the parents.
		invCtrl.SetDelConfirmModeRow(this);
	}

	public override void CallDeleteButtonClicked()
	{
		InputItemController listCtrl = 
			this.GetComponentInParent<InputItemController>();
		// Set off Edit and After fucntion
		listCtrl.SetOffFlagEndDelConfirm();

		// Deletion only flags the model, blocks further clicks and tells the controller the list
		// changed. This row plays no collapse animation of its own.
		memoMdl.flgDel = true;
		isDeleting = true;
		listCtrl.SetListEdited();
	}

	/// <summary>
	/// Clears the controller's confirming row when the confirmation ends.
	/// </summary>
	public override void CallEndDelConfirm()
	{
		InputItemController invCtrl = this.GetComponentInParent<InputItemController>();
		invCtrl.SetDelConfirmModeRow(null);
	}

	public override void CallScrollEnable()
	{
		InputItemController invCtrl = 
			this.GetComponentInParent<InputItemController>();
		if (invCtrl != null) {
			int sibIdx = this.transform.GetSiblingIndex();
			// The controller receives the grip state, this row's rect and its current sibling
			// index.
			invCtrl.SetGripMode(isGripMode, rectThis, sibIdx);
		}
	}

	public override void SetNewOrder(int i)
	{
		// Only the model's memo order changes here.
		memoMdl.iMemoOrder = i;
	}
}
