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
		// The rows of both tabs: InventoryCheckListController.cs:238-286, InventorySearchController.cs:378-425.
		foreach (string tab in new[] { "InventoryCheckListController", "InventorySearchController" })
		{
			Set(tab + ".prefabInventoryItemRowShtCut", Prefab<InventoryItemRowShortCut>("OnClick"));
			Set(tab + ".prefabInventoryItemCell", Prefab<InventoryItemCell>("OnClick",
				"imageItemCnt", "imageAdvCnt", "imageWarnCnt", "imageDateAdvCntBG", "imageDateWarnCntBG"));
			Set(tab + ".prefabGroupPath", new Spec { With = new[] { typeof(GroupPathSeparater) } });
			// Each view's content lives in its scroll view (shown one at a time, :190-196 / :321-330).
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
		// InventoryCheckListController.cs:740: the content's layout group, whose padding the capture
		// changes. Both contents are as wide as the screen (rows take the width, :257; the capture
		// scales by it, :764).
		Set("InventoryCheckListController.tfContent", new Spec
		{
			Under = "scrollRect", With = new[] { typeof(VerticalLayoutGroup) }, Then = ScreenWide
		});
		// InventoryCheckListController.cs:327-328 hides the parent of these two counts.
		Set("InventoryCheckListController.textCurGpAdvs", new Spec { Under = "objCurGpAdvs" });
		Set("InventoryCheckListController.textCurGpWarns", new Spec { Under = "objCurGpWarns" });
		// InventoryCheckListController.cs:757-759: the capture area runs from rectMinPos to rectMaxPos.
		Set("InventoryCheckListController.rectMaxPos", new Spec { Then = go => go.transform.anchoredPosition = new Vector2(Screen.width, 1100) });
		// InventoryCheckListController.cs:330: the limit message.
		Set("InventoryCheckListController.objLimitMessage", LimitMessage(null));
		// OnOffCheckButton.cs:54: the box is the filter's button.
		Set("OnOffCheckButton.btnBox", new Spec { Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<OnOffCheckButton>(), "OnClick") });
	}

	static void AddSearchTabSpecs()
	{
		const string isc = "InventorySearchController.";
		// InventorySearchController.cs:148-149, 1222: each scroll view has an Image (its background).
		Set(isc + "scrollRect", new Spec { With = new[] { typeof(Image) } });
		Set(isc + "scrollRectGrid", new Spec { With = new[] { typeof(Image) } });
		// InventorySearchController.cs:252-300: the options and the results are two panels, shown one at a time.
		foreach (string f in new[] { "textNumOfResults", "btnSwitchList", "btnSwithThumb", "chgbtnSort" })
			Set(isc + f, new Spec { Under = "rectResult" });
		foreach (string f in new[] { "textDateFrom", "textDateTo", "textNumFrom", "textNumTo", "textUpDateFrom", "textUpDateTo" })
			Set(isc + f, new Spec { Under = "rectSearchOptions" });
		// InventorySearchController.cs:507: the limit message.
		Set(isc + "objLimitMessage", LimitMessage("rectResult"));
		// InventorySearchController.cs:850-865: each text condition is taken when its editing ends.
		foreach (var (f, method) in new[] { ("inputName", "OnEndEditName"), ("inputNote", "OnEndEditNotes"), ("inputShop", "OnEndEditShop") })
			Set(isc + f, new Spec
			{
				Under = "rectSearchOptions",
				Then = go => go.GetComponent<InputField>().onEndEdit.AddPersistentListener(go.GetComponentInParent<InventorySearchController>(), method)
			});
		// InventorySearchController.cs:1066, 826: the "not set" and quantity switches flip on a tap.
		foreach (string f in new[] { "btnOnOffNotSet", "btnOnOffNum" })
			Set(isc + f, new Spec { Under = "rectSearchOptions", Then = Switch });
		// InventorySearchController.cs:937, 976: the date popup is authored hidden and holds its parts.
		Set(isc + "objDateEntryPopup", new Spec { Active = false });
		foreach (string f in new[] { "canvDateEntryPopupBG", "textDateFromDate", "textDateToDate", "imgBtnFromDate", "imgBtnToDate" })
			Set(isc + f, new Spec { Under = "objDateEntryPopup" });
		foreach (string f in new[] { "btnOnOffFromDate", "btnOnOffToDate" })
			Set(isc + f, new Spec { Under = "objDateEntryPopup", Then = Switch });
	}

	static void ScreenWide(GameObject go) => go.transform.sizeDelta = new Vector2(Screen.width, go.transform.sizeDelta.y);

	/// <summary>The limit message: a text that takes DataManager's "Upper limit error message" when shown
	/// (TextLocalizer.cs:80-90).</summary>
	static Spec LimitMessage(string under) => new Spec { Under = under, Then = go => Localized(go, "Upper limit error message") };
}
