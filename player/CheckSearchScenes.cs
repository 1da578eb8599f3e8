// The scene table: the check tab (InventoryCheckListController) and the search tab
// (InventorySearchController) in MainScene, with their rows and folder-path headers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
	static partial void AddCheckSearchArea(Dictionary<string, Action> scenes)
	{
		// CanvasController.cs:371-382: the badge number lives in the badge, which hides at 0.
		Set("CanvasController.textBadge", new Spec { Under = "objBadge" });
		Set("CanvasController.rectBadgeImageBG", new Spec { Under = "objBadge" });
		// The rows of both tabs: InventoryCheckListController.cs:238-286, InventorySearchController.cs:375-422.
		foreach (string tab in new[] { "InventoryCheckListController", "InventorySearchController" })
		{
			Set(tab + ".prefabInventoryItemRowShtCut", Prefab<InventoryItemRowShortCut>("OnClick"));
			Set(tab + ".prefabInventoryItemCell", Prefab<InventoryItemCell>("OnClick",
				"imageItemCnt", "imageAdvCnt", "imageWarnCnt", "imageDateAdvCntBG", "imageDateWarnCntBG"));
			Set(tab + ".prefabGroupPath", new Spec { With = new[] { typeof(GroupPathSeparater) } });
			// Each view's content lives in its scroll view (shown one at a time, :190-196 / :318-327).
			Set(tab + ".tfContentGrid", new Spec { Under = "scrollRectGrid", With = new[] { typeof(GridLayoutGroup) }, Then = ScreenWide });
		}
		// InventoryItemRowShortCut.cs:123, GroupPathSeparater.cs:49: the shortcut buttons.
		Set("InventoryItemRowShortCut.objShortCutButton", new Spec
		{
			With = new[] { typeof(Button) },
			Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<InventoryItemRowShortCut>(), "OnClickShortCut")
		});
		Set("GroupPathSeparater.tfShortCutButton", new Spec
		{
			With = new[] { typeof(Button) },
			Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<GroupPathSeparater>(), "OnClickShortCut")
		});
		AddCheckTabSpecs();
		AddSearchTabSpecs();
	}

	static void AddCheckTabSpecs()
	{
		// InventoryCheckListController.cs:739: the content's layout group, whose padding the capture
		// changes. Both contents are as wide as the screen (rows take the width, :257; the capture
		// scales by it, :763).
		Set("InventoryCheckListController.tfContent", new Spec
		{
			Under = "scrollRect", With = new[] { typeof(VerticalLayoutGroup) }, Then = ScreenWide
		});
		// InventoryCheckListController.cs:327-328 hides the parent of these two counts.
		Set("InventoryCheckListController.textCurGpAdvs", new Spec { Under = "objCurGpAdvs" });
		Set("InventoryCheckListController.textCurGpWarns", new Spec { Under = "objCurGpWarns" });
		// InventoryCheckListController.cs:756-758: the capture area runs from rectMinPos to rectMaxPos.
		Set("InventoryCheckListController.rectMaxPos", new Spec { Then = go => go.transform.anchoredPosition = new Vector2(Screen.width, 1100) });
		// InventoryCheckListController.cs:330: the limit message.
		Set("InventoryCheckListController.objLimitMessage", LimitMessage(null));
		// OnOffCheckButton.cs:54: the box is the filter's button.
		Set("OnOffCheckButton.btnBox", new Spec { Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<OnOffCheckButton>(), "OnClick") });
		// InventoryCheckListController.cs:75-81, 583-605, SetSubHeader :321-324: two filters on the dates
		// (attention, warning) and two on the counts; each box is captioned "date" or "num." in the
		// attention or warning text colour (ColorManager.cs:68-70), as its root counter beside it.
		foreach (var (f, key, colour) in new[] { ("chkBtnDateAdv", "CHK_date", ColorManager.ColorType.Attention),
			("chkBtnDateWrn", "CHK_date", ColorManager.ColorType.Warning), ("chkBtnNumAdv", "CHK_num", ColorManager.ColorType.Attention),
			("chkBtnNumWrn", "CHK_num", ColorManager.ColorType.Warning) })
			Set("InventoryCheckListController." + f, new Spec { Then = go => { Localized(go, key); CheckThemeColour(go, colour); } });
		// InventoryCheckListController.cs:560-581: the switch shown in the list view goes to the grid, and back.
		Set("InventoryCheckListController.btnSwitchList", Tap<InventoryCheckListController>("OnClickSwitchListThumb", argument: 1));
		Set("InventoryCheckListController.btnSwithThumb", Tap<InventoryCheckListController>("OnClickSwitchListThumb", argument: 0));
		// InventoryCheckListController.cs:638 (the scene's spelling), :530, :151: share, and the header's
		// add-item and scroll-to-top taps, which no field holds.
		Set("InventoryCheckListController.btnShare", new Spec
		{
			Then = go =>
			{
				var icc = go.GetComponentInParent<InventoryCheckListController>();
				Wire(go.GetComponent<Button>(), icc, "OnCLickShare");
				TapChild(go.transform.parent, "btnAddItem", icc, "OnClickAddItem");
				TapChild(go.transform.parent, "btnScrollTop", icc, "OnClickScrollTop");
			}
		});
	}

	static readonly System.Reflection.FieldInfo checkColourType = typeof(ColorGetter).GetField("clType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

	/// <summary>A ColorGetter that gives the object's Text a theme colour on Start (ColorGetter.cs:15-44).</summary>
	static void CheckThemeColour(GameObject go, ColorManager.ColorType type) => checkColourType.SetValue(go.AddComponent<ColorGetter>(), type);

	static void AddSearchTabSpecs()
	{
		const string isc = "InventorySearchController.";
		// InventorySearchController.cs:148-149, 1219: each scroll view has an Image (its background).
		Set(isc + "scrollRect", new Spec { With = new[] { typeof(Image) } });
		Set(isc + "scrollRectGrid", new Spec { With = new[] { typeof(Image) } });
		// InventorySearchController.cs:252-297: the options and the results are two panels, shown one at a time.
		foreach (string f in new[] { "textNumOfResults", "chgbtnSort" })
			Set(isc + f, new Spec { Under = "rectResult" });
		// InventorySearchController.cs:504: the limit message.
		Set(isc + "objLimitMessage", LimitMessage("rectResult"));
		// InventorySearchController.cs:663-688: the switch shown in the list view goes to the grid, and back; :189 scroll to top.
		Set(isc + "btnSwitchList", Tap<InventorySearchController>("OnClickSwitchListThumb", under: "rectResult", argument: 1));
		Set(isc + "btnSwithThumb", Tap<InventorySearchController>("OnClickSwitchListThumb", under: "rectResult", argument: 0));
		Set(isc + "rectResult", new Spec { Then = go => TapChild(go.transform, "btnScrollTop", go.GetComponentInParent<InventorySearchController>(), "OnClickScrollTop") });
		// InventorySearchController.cs:252-297, 693-733: the header's back (results), title, clear and search (options).
		Set(isc + "objBack", Tap<InventorySearchController>("OnClickBack", "Back"));
		Set(isc + "objClear", Tap<InventorySearchController>("OnClickClear", "Clear"));
		Set(isc + "objSearch", Tap<InventorySearchController>("OnClickSearch"));
		Set(isc + "objTitle", new Spec { Then = go => { Label(go.transform, "Search Options"); HeaderFirst(go.transform.parent); } });
		// The options, one captioned row each (the fields go under them): name and its history (:847, :867),
		// date range (:911) and "not set" (:738), quantity range (:755-761) and its switch (:823), notes and
		// shop with their histories (:853-906), updated range (:920).
		Set(isc + "rectSearchOptions", new Spec { Then = SearchOptionRows });
		foreach (var (f, row) in new[] { ("textDateFrom", "btnDateArea"), ("textDateTo", "btnDateArea"), ("textNumFrom", "btnNumFrom"),
			("textNumTo", "btnNumTo"), ("textUpDateFrom", "btnUpDateArea"), ("textUpDateTo", "btnUpDateArea") })
			Set(isc + f, new Spec { Under = row });
		foreach (var (f, row, method) in new[] { ("inputName", "rowName", "OnEndEditName"), ("inputNote", "rowNotes", "OnEndEditNotes"), ("inputShop", "rowShop", "OnEndEditShop") })
			Set(isc + f, new Spec
			{
				Under = row,
				Then = go => go.GetComponent<InputField>().onEndEdit.AddPersistentListener(go.GetComponentInParent<InventorySearchController>(), method)
			});
		// InventorySearchController.cs:1063, 823: the "not set" and quantity switches flip on a tap.
		Set(isc + "btnOnOffNotSet", new Spec { Under = "rowDate", Then = Switch });
		Set(isc + "btnOnOffNum", new Spec { Under = "rowQuantity", Then = Switch });
		// InventorySearchController.cs:934, 973: the date popup is authored hidden and holds its parts;
		// :978, 1067: its Cancel and OK.
		Set(isc + "objDateEntryPopup", new Spec
		{
			Active = false,
			Then = go =>
			{
				var search = go.GetComponentInParent<InventorySearchController>();
				TapChild(go.transform, "btnDateEntryCancel", search, "OnClickDateEntryCancel", "Cancel");
				TapChild(go.transform, "btnDateEntryOK", search, "OnClickDateEntryOK", "OK");
			}
		});
		foreach (string f in new[] { "canvDateEntryPopupBG", "textDateFromDate", "textDateToDate" })
			Set(isc + f, new Spec { Under = "objDateEntryPopup" });
		foreach (string f in new[] { "btnOnOffFromDate", "btnOnOffToDate" })
			Set(isc + f, new Spec { Under = "objDateEntryPopup", Then = Switch });
		// InventorySearchController.cs:1133-1157: each bound's date is a button (tinted when picked) that opens the calendar.
		Set(isc + "imgBtnFromDate", SearchDateButton("OnClickFromDateButton", "textDateFromDate"));
		Set(isc + "imgBtnToDate", SearchDateButton("OnClickToDateButton", "textDateToDate"));
	}

	/// <summary>The search tab's header (back, title, clear, search) goes above both panels.</summary>
	static void HeaderFirst(Transform tab)
	{
		int at = Named(tab, "rectResult").GetSiblingIndex();
		foreach (string h in new[] { "objSearch", "objClear", "objTitle", "objBack" }) Named(tab, h).SetSiblingIndex(at);
	}

	/// <summary>The search options' rows, each with its caption; the date, quantity and updated bounds are buttons.</summary>
	static void SearchOptionRows(GameObject go)
	{
		var isc = go.GetComponentInParent<InventorySearchController>();
		Transform Row(string name, string key) { var row = Child(go.transform, name).transform; Label(row, key); return row; }
		TapChild(Row("rowName", "Name :"), "btnNameHistory", isc, "OnClickNameHistory");
		TapChild(Row("rowDate", "Date :"), "btnDateArea", isc, "OnClickDateArea");
		var quantity = Row("rowQuantity", "Quantity :");
		TapChild(quantity, "btnNumFrom", isc, "OnClickNumFrom");
		TapChild(quantity, "btnNumTo", isc, "OnClickNumTo");
		TapChild(Row("rowNotes", "Notes :"), "btnNotesHistory", isc, "OnClickNotesHistory");
		TapChild(Row("rowShop", "Shop :"), "btnShopHistory", isc, "OnClickShopHistory");
		TapChild(Row("rowUpdated", "Updated :"), "btnUpDateArea", isc, "OnClickUpDateArea");
	}

	/// <summary>A date popup's bound: its Image is a button that holds the bound's date text.</summary>
	static Spec SearchDateButton(string method, string text) => new Spec
	{
		Under = "objDateEntryPopup", With = new[] { typeof(Button) },
		Then = go =>
		{
			Wire(go.GetComponent<Button>(), go.GetComponentInParent<InventorySearchController>(), method);
			Named(go.transform.parent, text).SetParent(go.transform, false);
		}
	};

	static void ScreenWide(GameObject go) => go.transform.sizeDelta = new Vector2(Screen.width, go.transform.sizeDelta.y);

	/// <summary>The limit message: a text that takes DataManager's "Upper limit error message" when shown
	/// (TextLocalizer.cs:78-88).</summary>
	static Spec LimitMessage(string under) => new Spec { Under = under, Then = go => Localized(go, "Upper limit error message") };
}
