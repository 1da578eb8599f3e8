/*
 * Shows one tab note as a list row built on BaseItemRow, with the first line of its contents and
 * its modified date. SetValues stores the model and click callback, and SetContent draws them once
 * Start has run. The overrides send delete and grip events to the TabNotesController among the
 * parents, and reordering writes the new position into the model.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class TabMemoItemRow : BaseItemRow
{
	[SerializeField] Text textTabMemoContents;
	[SerializeField] Text textDate;

	public TabMemoModel tabMemoMdl;
	Action<TabMemoItemRow> CallbackOnClickItem;

	void Start()
	{
		base.Start();
		SetContent();
	}

	public void SetValues(TabMemoModel tabMemoMdl, Action<TabMemoItemRow> callback)
	{
		this.tabMemoMdl = tabMemoMdl;
		CallbackOnClickItem = callback;
		SetContent();
	}

	public void SetContent()
	{
		// Both guards must pass before the base content and labels are drawn.
		if (isStarted == false) {
			return;
		}
		if (tabMemoMdl == null) {
			return;
		}

		base.SetContent();

		// Only the first line of the note is shown. For example, "Milk\nEggs" displays "Milk", and
		// ReadLine gives null for empty contents.
		System.IO.StringReader txtSr = new System.IO.StringReader(tabMemoMdl.sTabMemoContents);
		textTabMemoContents.text = txtSr.ReadLine();
		textDate.text = DataManager.Instance.GetDateShortFormat(tabMemoMdl.iModifyDate, false);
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
		TabNotesController invCtrl = this.GetComponentInParent<TabNotesController>();
		invCtrl.SetDelConfirmModeRow(this);
	}

	public override void CallDeleteButtonClicked()
	{
		TabNotesController listCtrl = 
			this.GetComponentInParent<TabNotesController>();
		// Set off Edit and After fucntion
		listCtrl.SetOffFlagEndDelConfirm();

		// Deletion only flags the model, blocks further clicks and tells the controller the list
		// changed.
		tabMemoMdl.flgDel = true;
		isDeleting = true;
		listCtrl.SetListEdited();
	}

	/// <summary>
	/// Clears the controller's confirming row when the confirmation ends.
	/// </summary>
	public override void CallEndDelConfirm()
	{
		TabNotesController invCtrl = this.GetComponentInParent<TabNotesController>();
		invCtrl.SetDelConfirmModeRow(null);
	}

	public override void CallScrollEnable()
	{
		TabNotesController invCtrl = 
			this.GetComponentInParent<TabNotesController>();
		if (invCtrl != null) {
			int sibIdx = this.transform.GetSiblingIndex();
			// The controller receives the grip state, this row's rect and its current sibling
			// index.
			invCtrl.SetGripMode(isGripMode, rectThis, sibIdx);
		}
	}

	public override void SetNewOrder(int i)
	{
		// Only the model's tab memo order changes here.
		tabMemoMdl.iTabMemoOrder = i;
	}
}
