// The scene table: the list tab's rows and InputItemScene (the item screen), with the MainScene
// dialogs they open (number, calendar, time, input history, item limit).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
	static partial void AddListArea(Dictionary<string, Action> scenes)
	{
		// InputItemController.cs:308 needs the GraphicRaycaster of canvInputItem: the root's own canvas.
		scenes["InputItemScene"] = () => Root("InputItemController", typeof(Canvas), typeof(InputItemController));
		AddListTabSpecs();
		AddItemScreenSpecs();
		AddDialogSpecs();
	}

	static void AddListTabSpecs()
	{
		// InventoryItemRow.cs:122-142, InventoryItemCell.cs:123-223: counts and dates in the attention
		// and warning colours (the other theme roles keep the placeholder colour).
		Set("ColorManager.clAttention", new Spec { Value = new[] { new Color(1f, 0.6f, 0f) } });
		Set("ColorManager.clWarning", new Spec { Value = new[] { new Color(1f, 0f, 0f) } });
		// InventoryListController.cs:215-239: the row and cell prefabs, tapped through their own button.
		Set("InventoryListController.prefabInventoryItemRow", Prefab<InventoryItemRow>("OnClick",
			"textItemCnt", "objAdvCnt", "objWarnCnt", "objDateAdvCnt", "objDateWarnCnt"));
		Set("InventoryListController.prefabInventoryItemRowGroup", Prefab<InventoryItemRow>("OnClick",
			"textNumOfItem", "textUnit", "textDateCapt", "textBaseDate"));
		Set("InventoryListController.prefabInventoryItemCell", Prefab<InventoryItemCell>("OnClick",
			"imageItemCnt", "imageAdvCnt", "imageWarnCnt", "imageDateAdvCntBG", "imageDateWarnCntBG"));
		Set("InventoryListController.prefabInventoryItemCellGroup", Prefab<InventoryItemCell>("OnClick",
			"textNumOfItem", "textUnit", "dateCapt", "textBaseDate"));
		// InventoryItemRow.cs:153-160 and InventoryItemCell.cs:247-295 hide a count's badge, its parent.
		Set("InventoryItemRow.textAdvCnt", new Spec { Under = "objAdvCnt" });
		Set("InventoryItemRow.textWarnCnt", new Spec { Under = "objWarnCnt" });
		Set("InventoryItemRow.textDateAdvCnt", new Spec { Under = "objDateAdvCnt" });
		Set("InventoryItemRow.textDateWarnCnt", new Spec { Under = "objDateWarnCnt" });
		Set("InventoryItemCell.textItemCnt", new Spec { Under = "imageItemCnt" });
		Set("InventoryItemCell.textAdvCnt", new Spec { Under = "imageAdvCnt" });
		Set("InventoryItemCell.textWarnCnt", new Spec { Under = "imageWarnCnt" });
		Set("InventoryItemCell.textDateAdvCnt", new Spec { Under = "imageDateAdvCntBG" });
		Set("InventoryItemCell.textDateWarnCnt", new Spec { Under = "imageDateWarnCntBG" });
		// InventoryItemCell.cs:176-183 hides the date caption's holder.
		Set("InventoryItemCell.textDateCapt", new Spec { Under = "dateCapt" });
		Set("InventoryItemCell.imageDateCaptBG", new Spec { Under = "dateCapt" });

		// InventoryListController.cs:186-193: each view's content (its layout group read at :133)
		// lives in its scroll view, whose Image is the page background of the slides (:101, :729).
		Set("InventoryListController.tfContent", new Spec { Under = "scrollRect", With = new[] { typeof(VerticalLayoutGroup) } });
		Set("InventoryListController.tfContentGrid", new Spec { Under = "scrollRectGrid", With = new[] { typeof(GridLayoutGroup) } });
		Set("InventoryListController.scrollRect", new Spec { With = new[] { typeof(Image) } });
		Set("InventoryListController.scrollRectGrid", new Spec { With = new[] { typeof(Image) } });
		// InventoryListController.cs:494-712: the header's buttons: back (with its label, hidden at the top
		// folder, :306), edit and done (one shows at a time), add a folder, add an item.
		Set("InventoryListController.btnBack", Tap<InventoryListController>("OnClickBack", under: "rectBackButton"));
		Set("InventoryListController.btnEdit", Tap<InventoryListController>("OnClickEdit", "Edit"));
		// InventoryListController.cs:153, InputItemController.cs:222: a tap on the title goes to the top,
		// as the notes tab's title bar does (TabNotesController.cs:96).
		Set("InventoryListController.textCurGpName", Tap<InventoryListController>("OnClickScrollTop"));
		Set("InputItemController.textHeaderTitle", Tap<InputItemController>("OnClickScrollTop"));
		Set("InventoryListController.btnEditDone", Tap<InventoryListController>("OnClickEditDone", "Done"));
		Set("InventoryListController.btnGroupAdd", Tap<InventoryListController>("OnClickFolderPlus"));
		Set("InventoryListController.btnItemAdd", Tap<InventoryListController>("OnClickAddItem"));
		// InventoryListController.cs:1094-1107: the list view shows the button to the grid (1), the grid the one back (0).
		Set("InventoryListController.btnSwitchList", Tap<InventoryListController>("OnClickSwitchListThumb", argument: 1));
		Set("InventoryListController.btnSwithThumb", Tap<InventoryListController>("OnClickSwitchListThumb", argument: 0));
		// InventoryItemRow.cs:365-375: a row's delete mark and delete button in edit mode.
		Set("InventoryItemRow.btnDelMark", Tap<InventoryItemRow>("OnClickDelMark"));
		Set("InventoryItemRow.btnDelete", Tap<InventoryItemRow>("OnClickDelete"));
		Set("InventoryListController.textBackFolderName", new Spec { Under = "rectBackButton" });
		// InventoryListController.cs:343-344 hides the parent of these two counts.
		Set("InventoryListController.textCurGpAdvs", new Spec { Under = "objCurGpAdvs" });
		Set("InventoryListController.textCurGpWarns", new Spec { Under = "objCurGpWarns" });
		// InventoryListController.cs:544-551: the capture area runs from rectMinPos to rectMaxPos.
		Set("InventoryListController.rectMaxPos", new Spec { Then = go => go.transform.anchoredPosition = new Vector2(750, 1100) });
		// ChangerButton.cs:23-33, 67: three sort icons (stored order, name up, name down); its button cycles them.
		Set("ChangerButton.imgIcons", new Spec { Length = 3 });
		Set("ChangerButton.btnBase", new Spec { Then = go => Wire(go.GetComponent<Button>(), go.transform.parent.GetComponent<ChangerButton>(), "OnClick") });
	}

	static void AddItemScreenSpecs()
	{
		// InputItemController.cs:299: the back button hides with its folder name; the header's buttons
		// (:599-665): back, revert (view mode), cancel and done (new and edit modes).
		Set("InputItemController.textBackFolderName", new Spec { Under = "rectBackButton" });
		Set("InputItemController.rectBackButton", Tap<InputItemController>("OnClickBack"));
		Set("InputItemController.btnRevert", Tap<InputItemController>("OnClickRevert", "Revert"));
		Set("InputItemController.objBtnCancel", Tap<InputItemController>("OnClickCancel", "Cancel"));
		Set("InputItemController.objBtnDone", Tap<InputItemController>("OnClickDone", "Done"));
		// InputItemController.cs:697: the icon is tapped (a chooser when adding or editing, else its popup).
		Set("InputItemController.imgIcon", new Spec { Then = go => TapChild(go.transform, "btnIcon", go.GetComponentInParent<InputItemController>(), "OnClickIcon") });
		// InputItemController.cs:327, ScrollableInputField.cs:23-40: the name field sits in its
		// wrapper, whose covering button focuses it (OnFocus -> OnFocusItemName); editing ends in
		// EndEditItemName.
		Set("InputItemController.scInputItemName", new Spec
		{
			With = new[] { typeof(Button) },
			Then = go =>
			{
				var ctrl = go.transform.parent.GetComponent<InputItemController>();
				var input = Named(go.transform.parent, "inputItemName").GetComponent<InputField>();
				input.transform.SetParent(go.transform, false);
				var sc = go.GetComponent<ScrollableInputField>();
				sc.OnFocus.AddPersistentListener(ctrl, "OnFocusItemName");
				input.onEndEdit.AddPersistentListener(ctrl, "EndEditItemName");
				input.onEndEdit.AddPersistentListener(sc, "OnEndEditing");
				// InputItemController.cs:735: the name's input history button.
				TapChild(go.transform.parent, "btnHistItemName", ctrl, "OnClickHistItemName");
			}
		});
		// InputItemController.cs:438-451: edit and folder screens hide the date and count areas [0]
		// and the history/price/memo tabs [1]. The areas are tapped: the dates (:1048), each count
		// (:753, 0 current, 1 attention, 2 warning) and its steppers (:880-958).
		Set("InputItemController.hideObjForEditModeOrGroupEdit", new Spec { Length = 2, Then = CountAreas });
		foreach (string f in new[] { "textDateCapt", "textBaseDate", "textAdvDate", "textWarnDate", "textCurrentValue",
			"textCurrentSuffix", "textAdvValue", "textAdvMode", "textWarnValue", "textWarnMode" })
			Set("InputItemController." + f, new Spec { Under = "hideObjForEditModeOrGroupEdit[0]" });
		// InputItemController.cs:1393-1461: the tabs' add, edit and done buttons.
		Set("InputItemController.btnSubInfoEdit", Tap<InputItemController>("OnClickSubInfoEdit", "Edit", "hideObjForEditModeOrGroupEdit[1]"));
		Set("InputItemController.btnSubInfoEditDone", Tap<InputItemController>("OnClickSubInfoEditDone", "Done", "hideObjForEditModeOrGroupEdit[1]"));
		Set("InputItemController.btnSubInfoAdd", Tap<InputItemController>("OnClickSubInfoPlus", under: "hideObjForEditModeOrGroupEdit[1]"));
		Set("InputItemController.scrollRect", new Spec { Under = "hideObjForEditModeOrGroupEdit[1]" });
		// InputItemController.cs:1439, 1522: "show all", a button below the list.
		Set("InputItemController.objShowAll", new Spec
		{
			Under = "hideObjForEditModeOrGroupEdit[1]",
			With = new[] { typeof(Button) },
			Then = go => { Wire(go.GetComponent<Button>(), go.GetComponentInParent<InputItemController>(), "OnClickSubInfoShowAll"); Label(go.transform, "Show All"); }
		});
		// InputItemController.cs:1395: the tabs History, Price, Memo, in that order.
		Set("InputItemController.segmentSubInfo", new Spec { Under = "hideObjForEditModeOrGroupEdit[1]", Then = NamedSegments(("segHistory", "Seg_History"), ("segPrice", "Seg_Price"), ("segMemo", "Seg_Notes")) });
		// InputItemController.cs:2003: the list's layout group; the rows go under it (:1665).
		Set("InputItemController.tfListContent", new Spec { Under = "scrollRect", With = new[] { typeof(VerticalLayoutGroup) } });
		Set("InputItemController.prefabHistoryItemRow", Prefab<HistoryItemRow>("OnClick"));
		Set("InputItemController.prefabPriceItemRow", Prefab<PriceItemRow>("OnClick"));
		Set("InputItemController.prefabMemoItemRow", Prefab<MemoItemRow>("OnClick"));
		// InputItemController.cs:1058-1107: the date popup and what it holds; its switches flip on a tap.
		// Its cancel and OK (:1115-1148), the label's history button (:1245), the date buttons (:1222-1232).
		Set("InputItemController.objDateEntryPopup", new Spec
		{
			Then = go =>
			{
				var ctrl = go.GetComponentInParent<InputItemController>();
				TapChild(go.transform, "btnDateEntryCancel", ctrl, "OnClickDateEntryCancel", "Cancel");
				TapChild(go.transform, "btnDateEntryOK", ctrl, "OnClickDateEntryOK", "OK");
			}
		});
		foreach (string f in new[] { "canvDateEntryPopupBG", "textDateBaseDate" })
			Set("InputItemController." + f, new Spec { Under = "objDateEntryPopup" });
		Set("InputItemController.inputDateCapt", new Spec
		{
			Under = "objDateEntryPopup",
			Then = go => { Caption(go, "Label :"); TapChild(go.transform.parent, "btnHistDateLabel", go.GetComponentInParent<InputItemController>(), "OnClickHistDateLabel"); }
		});
		Set("InputItemController.textDateAdvDate", new Spec { Under = "objDateEntryPopup", Then = go => Caption(go, "Attention :") });
		Set("InputItemController.textDateWarnDate", new Spec { Under = "objDateEntryPopup", Then = go => Caption(go, "Warning :") });
		Set("InputItemController.imgBtnBaseDate", Tap<InputItemController>("OnClickBaseDateButton", under: "objDateEntryPopup"));
		Set("InputItemController.imgBtnAdvDate", Tap<InputItemController>("OnClickAdvDateButton", under: "objDateEntryPopup"));
		Set("InputItemController.imgBtnWarnDate", Tap<InputItemController>("OnClickWarnDateButton", under: "objDateEntryPopup"));
		foreach (string f in new[] { "btnOnOffBaseDate", "btnOnOffAdvDate", "btnOnOffWarnDate" })
			Set("InputItemController." + f, new Spec { Under = "objDateEntryPopup", Then = Switch });
		// InputItemController.cs:2294-2380: the folder tree (opened by its button) and the "change to" line of the edit screen.
		Set("InputItemController.objAreaChangeGroup", new Spec
		{
			Then = go => TapChild(go.transform, "btnChangeGroup", go.GetComponentInParent<InputItemController>(), "OnClickChangeGroup", "Change Group")
		});
		Set("InputItemController.objGroupTreeView", new Spec { Under = "objAreaChangeGroup" });
		Set("InputItemController.tfGroupTreeViewContent", new Spec { Under = "objGroupTreeView" });
		Set("InputItemController.objChangeTo", new Spec { Under = "objAreaChangeGroup" });
		Set("InputItemController.rawChangeToIcon", new Spec { Under = "objChangeTo" });
		Set("InputItemController.textChangeToGroupName", new Spec { Under = "objChangeTo" });
		Set("InputItemController.prefabGroupTreeItemRow", Prefab<GroupTreeItemRow>("OnClick"));
		// HistEntryPopup.cs:99, PriceEntryPopup.cs:124, MemoEntryPopup.cs:114, IconViewPopup.cs:54:
		// each popup shows and hides its objPopup, which holds the rest; HistEntryPopup.cs:237-249,
		// PriceEntryPopup.cs:194-204, MemoEntryPopup.cs:156-174: their cancel and OK.
		Set("InputItemController.popupHistEntry", new Spec { Then = Popup<HistEntryPopup>("Hist") });
		Set("InputItemController.popupPriceEntry", new Spec { Then = Popup<PriceEntryPopup>("Price") });
		Set("InputItemController.popupMemoEntry", new Spec { Then = Popup<MemoEntryPopup>("Memo") });
		Set("InputItemController.popupIconView", new Spec { Then = Gather("objPopup") });
		// HistEntryPopup.cs:170-212, 298: the date and time buttons, the steppers, the notes' history.
		Set("HistEntryPopup.btnOnOffDateTime", new Spec { Then = go => { Switch(go); Caption(go, "Date-Time :"); } });
		Set("HistEntryPopup.imgBtnDate", Tap<HistEntryPopup>("OnClickDateButton"));
		Set("HistEntryPopup.imgBtnTime", Tap<HistEntryPopup>("OnClickTimeButton"));
		Set("HistEntryPopup.inputIncrDecr", new Spec { Then = go => Stepper<HistEntryPopup>(go, "Incr/Decr :", "IncrDecr") });
		Set("HistEntryPopup.inputCurrent", new Spec { Then = go => Stepper<HistEntryPopup>(go, "Current :", "Current") });
		Set("HistEntryPopup.inputNotes", new Spec { Then = go => TapChild(go.transform.parent, "btnNotesHist", go.GetComponentInParent<HistEntryPopup>(), "OnClickNotesHist") });
		// PriceEntryPopup.cs:185, 254: the date button and the shop's history.
		Set("PriceEntryPopup.btnOnOffDateTime", new Spec { Then = go => { Switch(go); Caption(go, "Date-Time :"); } });
		Set("PriceEntryPopup.imgBtnDate", Tap<PriceEntryPopup>("OnClickDateButton"));
		Set("PriceEntryPopup.inputStore", new Spec
		{
			Then = go => { Caption(go, "Shop"); TapChild(go.transform.parent, "btnStoreHist", go.GetComponentInParent<PriceEntryPopup>(), "OnClickStoreHist"); }
		});
		Set("PriceEntryPopup.inputValue", new Spec { Then = go => Caption(go, "Price") });
		// MemoEntryPopup.cs:223-240: each field's history.
		Set("MemoEntryPopup.inputItemName", new Spec
		{
			Then = go => { Caption(go, "Subject"); TapChild(go.transform.parent, "btnItemNameHist", go.GetComponentInParent<MemoEntryPopup>(), "OnClickItemNameHist"); }
		});
		Set("MemoEntryPopup.inputValue", new Spec
		{
			Then = go => { Caption(go, "Description"); TapChild(go.transform.parent, "btnValueHist", go.GetComponentInParent<MemoEntryPopup>(), "OnClickValueHist"); }
		});
	}

	static void AddDialogSpecs()
	{
		// CanvasController.cs:323-341: the limit dialog is authored hidden; its store and close buttons.
		Set("CanvasController.objDialogItemRegistLimit", new Spec
		{
			Active = false,
			Then = go =>
			{
				var cc = go.transform.parent.GetComponent<CanvasController>();
				TapChild(go.transform, "btnAndroidStore", cc, "OnClickAppAtoreButton");
				TapChild(go.transform, "btnAppStore", cc, "OnClickAppAtoreLTButton");
				TapChild(go.transform, "btnClose", cc, "OnClickLimitDialogClose", "Close");
			}
		});
		// NumberInputDialog.cs:217, 289-319: the input types number, suffix, step; what each shows.
		Set("NumberInputDialog.segmentInputType", new Spec { Then = NamedSegments(("segNumber", "Number"), ("segSuffix", "Suffix"), ("segStep", "Incr/Decr")) });
		Set("NumberInputDialog.textValue", new Spec { Under = "objDisplayNumber" });
		Set("NumberInputDialog.objDisplayIncrDecr", new Spec { Then = go => Label(go.transform, "Increase / Decrease") });
		Set("NumberInputDialog.textIncrDecr", new Spec { Under = "objDisplayIncrDecr" });
		Set("NumberInputDialog.btnMoreFewer", Tap<NumberInputDialog>("OnClickMoreFewer"));
		Set("NumberInputDialog.textMoreFewer", new Spec { Under = "btnMoreFewer" });
		// NumberInputDialog.cs:414-531: the keys 0-9, the dot (its label is textDot), clear, +/-; cancel and OK.
		Set("NumberInputDialog.objContentNumber", new Spec { Then = NumberKeys });
		Set("NumberInputDialog.textDot", new Spec { Under = "btnDot" });
		// NumberInputDialog.cs:663: the suffix is taken when its editing ends.
		// NumberInputDialog.cs:698: the suffix's history.
		Set("NumberInputDialog.inputSuffix", new Spec
		{
			Under = "objContentSuffix",
			Then = go =>
			{
				var dialog = go.GetComponentInParent<NumberInputDialog>();
				go.GetComponent<InputField>().onEndEdit.AddPersistentListener(dialog, "EndEditSuffix");
				TapChild(go.transform.parent, "btnSuffixHist", dialog, "OnClickInputHistorySuffix");
			}
		});
		// CalenderController.cs:106-131: the week row and the day grid each hold one authored cell
		// (6 and 41 more are made); a day is a button with its label (:175).
		Set("CalenderController.prefabWeekLabel", new Spec { With = new[] { typeof(Text) } });
		Set("CalenderController.tfWeekArea", new Spec { Then = go => Child(go.transform, "week", typeof(Text)) });
		Set("CalenderController.prefabDayButton", new Spec { With = new[] { typeof(Button) }, Then = go => Child(go.transform, "label", typeof(Text)) });
		Set("CalenderController.tfDayArea", new Spec { Then = go => Child(Child(go.transform, "day", typeof(Button)).transform, "label", typeof(Text)) });
		// CalenderController.cs:225-248: the month and year arrows.
		Set("CalenderController.rectDialog", new Spec
		{
			Then = go =>
			{
				var cal = go.GetComponentInParent<CalenderController>();
				foreach (var (name, method, step) in new[] { ("btnPrevYear", "OnClickYearArrow", -1), ("btnPrevMonth", "OnClickMonthArrow", -1),
					("btnNextMonth", "OnClickMonthArrow", 1), ("btnNextYear", "OnClickYearArrow", 1) })
					TapChild(go.transform, name, cal, method, argument: step);
			}
		});
		// TimeInputDialog.cs:272: the close button in its header.
		Set("TimeInputDialog.objHeader", new Spec { Then = go => TapChild(go.transform, "btnTimeClose", go.GetComponentInParent<TimeInputDialog>(), "OnClickClose", "Close") });
		// Spinner.cs:108-111: each spinner row is a toggle with its label.
		Set("Spinner.prefabSpinItem", new Spec { With = new[] { typeof(Text), typeof(Toggle) } });
		// SelectInputHistoryController.cs:190-192: a history entry, tapped through its button.
		Set("SelectInputHistoryController.prefabTextItem", Prefab<TextCellItem>("OnClick"));
		// SelectInputHistoryController.cs:210: the picker's title and its cancel.
		Set("SelectInputHistoryController.rectDialog", new Spec
		{
			Then = go =>
			{
				Label(go.transform, "Input History");
				TapChild(go.transform, "btnHistoryCancel", go.GetComponentInParent<SelectInputHistoryController>(), "OnClickCancel", "Cancel");
			}
		});
	}

	/// <summary>A prefab whose root carries T and a button wired to T's method (added after the fields
	/// are filled, so that none of them takes it); the named children (the other kind's parts) are
	/// authored inactive.</summary>
	static Spec Prefab<T>(string method, params string[] unused) where T : Component => new Spec
	{
		With = new[] { typeof(T) },
		Then = go =>
		{
			Wire(go.AddComponent<Button>(), go.GetComponent<T>(), method);
			foreach (string name in unused) Named(go.transform, name).gameObject.SetActive(false);
		}
	};

	/// <summary>The count areas (hideObjForEditModeOrGroupEdit[0]): the date area's button, and per
	/// count its caption, its button (opening the number dialog) and its steppers.</summary>
	static void CountAreas(GameObject go)
	{
		if (!go.name.EndsWith("[0]")) return;
		var ctrl = go.GetComponentInParent<InputItemController>();
		TapChild(go.transform, "btnDateArea", ctrl, "OnClickDateArea");
		foreach (var (area, key, n) in new[] { ("Current", "Current", 0), ("Attention", "Attention", 1), ("Warning", "Warning", 2) })
		{
			Label(go.transform, key);
			TapChild(go.transform, "btn" + area + "Value", ctrl, "OnClickNumberArea", argument: n);
			TapChild(go.transform, "btn" + area + "Minus", ctrl, "OnClick" + area + "Minus");
			TapChild(go.transform, "btn" + area + "Plus", ctrl, "OnClick" + area + "Plus");
		}
	}

	/// <summary>The number dialog's keys (NumberInputDialog.cs:414-531).</summary>
	static void NumberKeys(GameObject go)
	{
		var dialog = go.GetComponentInParent<NumberInputDialog>();
		for (int i = 0; i <= 9; i++) TapChild(go.transform, "btnNumber" + i, dialog, "OnClickNumber", argument: i);
		TapChild(go.transform, "btnDot", dialog, "OnClickDot");
		TapChild(go.transform, "btnClear", dialog, "OnClickClear", "Clear");
		TapChild(go.transform, "btnPlusMinus", dialog, "OnClickPlusMinus");
		TapChild(go.transform.parent, "btnNumberCancel", dialog, "OnClickClose", "Cancel");
		TapChild(go.transform.parent, "btnNumberOK", dialog, "OnClickOK", "OK");
	}

	/// <summary>An entry popup's cancel and OK (named after the popup), then its parts gathered in objPopup.</summary>
	static Action<GameObject> Popup<T>(string name) where T : Component => go =>
	{
		var popup = go.GetComponent<T>();
		TapChild(go.transform, "btn" + name + "Cancel", popup, "OnClickCancel", "Cancel");
		TapChild(go.transform, "btn" + name + "OK", popup, "OnClickOK", "OK");
		Gather("objPopup")(go);
	};

	/// <summary>A history popup's number field with its caption before it and its minus and plus after it.</summary>
	static void Stepper<T>(GameObject go, string key, string name) where T : Component
	{
		Caption(go, key);
		var popup = go.GetComponentInParent<T>();
		TapChild(go.transform.parent, "btnHist" + name + "Minus", popup, "OnClick" + name + "Minus");
		TapChild(go.transform.parent, "btnHist" + name + "Plus", popup, "OnClick" + name + "Plus");
	}

	/// <summary>A SegmentController's buttons (name, label key or "" for none), in order.</summary>
	static Action<GameObject> NamedSegments(params (string name, string key)[] items) => go =>
	{
		Segments(items.Select(i => i.name).ToArray())(go);
		foreach (var (name, key) in items) if (key != "") Label(Named(go.transform, name), key);
	};

	/// <summary>An OnOffButton's own button flips it (OnOffButton.cs:101).</summary>
	static void Switch(GameObject go) => Wire(go.GetComponent<Button>(), go.GetComponent<OnOffButton>(), "OnClick");

	/// <summary>A SegmentController's buttons, in order; it wires them itself (SegmentController.cs:41-49).</summary>
	static Action<GameObject> Segments(params string[] names) => go =>
		go.GetComponent<SegmentController>().btnSegItems = names.Select(n => Child(go.transform, n, typeof(Button)).GetComponent<Button>()).ToArray();

	/// <summary>Moves every other child of the object under its child of that name.</summary>
	static Action<GameObject> Gather(string holder) => go =>
	{
		Transform into = Named(go.transform, holder);
		foreach (Transform t in go.transform) if (t != into) t.SetParent(into, false);
	};

	static Transform Named(Transform t, string name) => t.GetComponentsInChildren<Transform>(true).First(c => c.name == name);
}
