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
		// InventoryListController.cs:306: the back button (with its label) hides at the top folder.
		Set("InventoryListController.btnBack", new Spec { Under = "rectBackButton" });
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
		// InputItemController.cs:299: the back button hides with its folder name.
		Set("InputItemController.textBackFolderName", new Spec { Under = "rectBackButton" });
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
			}
		});
		// InputItemController.cs:438-451: edit and folder screens hide the date and count areas [0]
		// and the history/price/memo tabs [1].
		Set("InputItemController.hideObjForEditModeOrGroupEdit", new Spec { Length = 2 });
		foreach (string f in new[] { "textDateCapt", "textBaseDate", "textAdvDate", "textWarnDate", "textCurrentValue",
			"textCurrentSuffix", "textAdvValue", "textAdvMode", "textWarnValue", "textWarnMode" })
			Set("InputItemController." + f, new Spec { Under = "hideObjForEditModeOrGroupEdit[0]" });
		foreach (string f in new[] { "btnSubInfoEdit", "btnSubInfoEditDone", "btnSubInfoAdd", "scrollRect" })
			Set("InputItemController." + f, new Spec { Under = "hideObjForEditModeOrGroupEdit[1]" });
		// InputItemController.cs:1439, 1522: "show all", a button below the list.
		Set("InputItemController.objShowAll", new Spec
		{
			Under = "hideObjForEditModeOrGroupEdit[1]",
			With = new[] { typeof(Button) },
			Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<InputItemController>(), "OnClickSubInfoShowAll")
		});
		// InputItemController.cs:1395: the tabs History, Price, Memo, in that order.
		Set("InputItemController.segmentSubInfo", new Spec { Under = "hideObjForEditModeOrGroupEdit[1]", Then = Segments("segHistory", "segPrice", "segMemo") });
		// InputItemController.cs:2003: the list's layout group; the rows go under it (:1665).
		Set("InputItemController.tfListContent", new Spec { Under = "scrollRect", With = new[] { typeof(VerticalLayoutGroup) } });
		Set("InputItemController.prefabHistoryItemRow", Prefab<HistoryItemRow>("OnClick"));
		Set("InputItemController.prefabPriceItemRow", Prefab<PriceItemRow>("OnClick"));
		Set("InputItemController.prefabMemoItemRow", Prefab<MemoItemRow>("OnClick"));
		// InputItemController.cs:1058-1107: the date popup and what it holds; its switches flip on a tap.
		foreach (string f in new[] { "canvDateEntryPopupBG", "inputDateCapt", "textDateBaseDate", "textDateAdvDate", "textDateWarnDate",
			"imgBtnBaseDate", "imgBtnAdvDate", "imgBtnWarnDate" })
			Set("InputItemController." + f, new Spec { Under = "objDateEntryPopup" });
		foreach (string f in new[] { "btnOnOffBaseDate", "btnOnOffAdvDate", "btnOnOffWarnDate" })
			Set("InputItemController." + f, new Spec { Under = "objDateEntryPopup", Then = Switch });
		// InputItemController.cs:2294-2380: the folder tree and the "change to" line of the edit screen.
		Set("InputItemController.objGroupTreeView", new Spec { Under = "objAreaChangeGroup" });
		Set("InputItemController.tfGroupTreeViewContent", new Spec { Under = "objGroupTreeView" });
		Set("InputItemController.objChangeTo", new Spec { Under = "objAreaChangeGroup" });
		Set("InputItemController.rawChangeToIcon", new Spec { Under = "objChangeTo" });
		Set("InputItemController.textChangeToGroupName", new Spec { Under = "objChangeTo" });
		Set("InputItemController.prefabGroupTreeItemRow", Prefab<GroupTreeItemRow>("OnClick"));
		// HistEntryPopup.cs:99, PriceEntryPopup.cs:124, MemoEntryPopup.cs:114, IconViewPopup.cs:54:
		// each popup shows and hides its objPopup, which holds the rest.
		foreach (string f in new[] { "popupHistEntry", "popupPriceEntry", "popupMemoEntry", "popupIconView" })
			Set("InputItemController." + f, new Spec { Then = Gather("objPopup") });
		Set("HistEntryPopup.btnOnOffDateTime", new Spec { Then = Switch });
		Set("PriceEntryPopup.btnOnOffDateTime", new Spec { Then = Switch });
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
				foreach (var (name, method) in new[] { ("btnAndroidStore", "OnClickAppAtoreButton"), ("btnAppStore", "OnClickAppAtoreLTButton"), ("btnClose", "OnClickLimitDialogClose") })
					Wire(Child(go.transform, name, typeof(Button)).GetComponent<Button>(), cc, method);
			}
		});
		// NumberInputDialog.cs:218, 290-320: the input types number, suffix, step; what each shows.
		Set("NumberInputDialog.segmentInputType", new Spec { Then = Segments("segNumber", "segSuffix", "segStep") });
		Set("NumberInputDialog.textValue", new Spec { Under = "objDisplayNumber" });
		Set("NumberInputDialog.textIncrDecr", new Spec { Under = "objDisplayIncrDecr" });
		Set("NumberInputDialog.textMoreFewer", new Spec { Under = "btnMoreFewer" });
		// NumberInputDialog.cs:666: the suffix is taken when its editing ends.
		Set("NumberInputDialog.inputSuffix", new Spec
		{
			Under = "objContentSuffix",
			Then = go => go.GetComponent<InputField>().onEndEdit.AddPersistentListener(go.GetComponentInParent<NumberInputDialog>(), "EndEditSuffix")
		});
		// CalenderController.cs:106-131: the week row and the day grid each hold one authored cell
		// (6 and 41 more are made); a day is a button with its label (:175).
		Set("CalenderController.prefabWeekLabel", new Spec { With = new[] { typeof(Text) } });
		Set("CalenderController.tfWeekArea", new Spec { Then = go => Child(go.transform, "week", typeof(Text)) });
		Set("CalenderController.prefabDayButton", new Spec { With = new[] { typeof(Button) }, Then = go => Child(go.transform, "label", typeof(Text)) });
		Set("CalenderController.tfDayArea", new Spec { Then = go => Child(Child(go.transform, "day", typeof(Button)).transform, "label", typeof(Text)) });
		// Spinner.cs:108-111: each spinner row is a toggle with its label.
		Set("Spinner.prefabSpinItem", new Spec { With = new[] { typeof(Text), typeof(Toggle) } });
		// SelectInputHistoryController.cs:190-192: a history entry, tapped through its button.
		Set("SelectInputHistoryController.prefabTextItem", Prefab<TextCellItem>("OnClick"));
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
