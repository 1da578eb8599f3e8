// The scene table: the settings tab, its sub-screens (ScreenLockSettingScene, DispSettingGridScene,
// TranslationScene) and what the passcode (number) and reminder-time dialogs need from MainScene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
	static partial void AddSettingsArea(Dictionary<string, Action> scenes)
	{
		// SettingController.cs:237/270/345 and AppManager.cs:536-544: the first root carries the page's
		// controller and its Canvas (+GraphicRaycaster, read in Show/Hide).
		scenes["ScreenLockSettingScene"] = () => Root("ScreenLockSettingController", typeof(Canvas), typeof(ScreenLockSettingController));
		scenes["DispSettingGridScene"] = () => Root("DispSettingGridController", typeof(Canvas), typeof(DispSettingGridController));
		scenes["TranslationScene"] = () => Root("TranslationController", typeof(Canvas), typeof(TranslationController));

		// SettingController.cs:106-145, ScreenLockSettingController.cs:150: the segments' buttons
		// (SegmentController.cs:45 wires them itself), labelled by their localized keys; each row's
		// caption (and a section's title) stands before its field.
		Set("SettingController.segDefaultRange", Captioned(LabelledSegments(GlobalDefine.DF_MORE_FEWER_TEXTS), "Default Range"));
		Set("SettingController.segNewItem", Captioned(LabelledSegments("First", "Last"), "Insert new item"));
		Set("SettingController.segDateOrder", Captioned(LabelledSegments("YMD", "MDY", "DMY"), "Localization", "Date Order"));
		Set("SettingController.segShareType", LabelledSegments("Screenshot", "Text", "Both"));
		Set("ScreenLockSettingController.segScreenLock", LabelledSegments(GlobalDefine.DF_SCREEN_LOCK_TEXTS));

		// SettingController.cs:113-156: each switch's Button calls OnOffButton.OnClick.
		foreach (var (f, key) in new[] { ("btnOnOffConfirmDelete", "Confirm deletion of group"), ("btnOnOffClearDate", "Clear date values when 0"),
			("btnOnOffCopyDate", "Copy date to warning date"), ("btnOnOffBadge", "Show badge on App icon"), ("btnOnOffNotification", "Notification"),
			("btnOnOffZeroSuppress", "Suppress zero in date output"), ("btnOnOffGridlineInList", "Grid-line of Icon in List View"),
			("btnOnOffGridlineInGrid", "Grid-line of Cell in Grid View"), ("btnOnOffGridlineInIcon", "Grid-line of Icon in Icon View"),
			("btnOnOffEnergySaving", "Energy Saving Mode") })
			Set("SettingController." + f, Captioned(new Spec { Then = go => Wire(go.GetComponent<Button>(), go.GetComponent<OnOffButton>(), "OnClick") }, key));

		// SettingController.cs:171-433: the text fields' end-edit handlers.
		Set("SettingController.inputRootGroupName", Captioned(EndEdit("EndEditRootGroupName"), "General", "Root Group Name"));
		Set("SettingController.inputDefaultDateLabel", Captioned(EndEdit("EndEditDateLabel"), "Default Date Label"));
		Set("SettingController.inputDefaultSuffix", Captioned(EndEdit("EndEditSuffix"), "Default Suffix"));
		Set("SettingController.inputDateDelim", Captioned(EndEdit("EndEditDateDelim"), "Date Delimiter"));
		// SettingController.cs:345: the translation table's row comes after the decimal point's.
		Set("SettingController.inputDecimalPoint", Captioned(EndEdit("EndEditDecimalPoint"), go =>
			TapChild(go.transform.parent, "btnTranslation", go.GetComponentInParent<SettingController>(), "OnClickTranslation", "TranslationTable"), "Decimal Point"));

		// The tab's title; the tapped rows are buttons that hold their caption and value:
		// SettingController.cs:189-194 (icons), 222 (screen lock), 263 (grid display), 326 (reminder time).
		Set("SettingController.rectBase", new Spec { Then = go => Label(go.transform, "Settings") });
		Set("SettingController.imgDefaultGroupIcon", new Spec { Then = SettingsRow<SettingController>("btnDefaultGroupIcon", "OnClickDefaultGroupIcon", "Default Group Icon") });
		Set("SettingController.imgDefaultItemIcon", new Spec { Then = SettingsRow<SettingController>("btnDefaultItemIcon", "OnClickDefaultItemIcon", "Default Item Icon") });
		Set("SettingController.textScreenLock", new Spec { Then = go =>
		{
			SettingsRow<SettingController>("btnScreenLock", "OnClickScreenLock", "Screen Lock")(go);
			TapChild(go.transform.parent.parent, "btnDispSettingGrid", go.GetComponentInParent<SettingController>(), "OnCickDisplaySettingForGrid", "Display Settings for Grid");
		} });
		Set("SettingController.textNotificationTime", new Spec { Then = SettingsRow<SettingController>("btnNotificationTime", "OnClickNotificationTimeButton") });
		// SettingController.cs:159-167, 497: the save location's row (in the database section) stays
		// shown, its button off (OnClickSaveLocation) and its arrow hidden; its caption is textCaptSaveLocation.
		Set("SettingController.textSaveLocation", new Spec { Under = "btnSaveLocation" });
		Set("SettingController.textCaptSaveLocation", new Spec { Under = "btnSaveLocation", Then = go => { Localized(go, "Save Location"); go.transform.SetSiblingIndex(0); } });
		Set("SettingController.objSaveLocationArrow", new Spec { Under = "btnSaveLocation" });
		Set("SettingController.btnSaveLocation", Captioned(Tap<SettingController>("OnClickSaveLocation"), "Database"));
		// SettingController.cs:559-571: the links, last on the page.
		Set("SettingController.scrollContent", new Spec { Then = go =>
		{
			var ctrl = go.GetComponentInParent<SettingController>();
			Label(go.transform.parent, "Links");
			TapChild(go.transform.parent, "btnLinkNorvaVo", ctrl, "OnClickWasabiLink", "Link NorvaVo");
			TapChild(go.transform.parent, "btnLinkPaidVersion", ctrl, "OnClickPaidVersion", "Link PaidVersion");
			TapChild(go.transform.parent, "btnLinkFreeVersion", ctrl, "OnClickFreeVersion", "Link FreeVersion");
		} });

		// ScreenLockSettingController.cs:166, 209: the title and back button; the passcode's row opens the number dialog.
		Set("ScreenLockSettingController.rectBase", new Spec { Then = go =>
		{
			Label(go.transform, "Screen Lock");
			TapChild(go.transform, "btnBack", go.GetComponentInParent<ScreenLockSettingController>(), "OnClickBack", "Back");
		} });
		Set("ScreenLockSettingController.textPasscode", new Spec { Then = SettingsRow<ScreenLockSettingController>("btnPasscode", "OnClickPasscodeButton", "Passcode (4 digit) :") });
		// DispSettingGridController.cs:99: the title and back button.
		Set("DispSettingGridController.rectBase", new Spec { Then = go =>
		{
			Label(go.transform, "Display Settings for Grid");
			TapChild(go.transform, "btnBack", go.GetComponentInParent<DispSettingGridController>(), "OnClickBack", "Back");
		} });
		// TranslationController.cs:165-196: the title, Cancel, Done and the initial values' button.
		Set("TranslationController.rectBase", new Spec { Then = go =>
		{
			var ctrl = go.GetComponentInParent<TranslationController>();
			Label(go.transform, "TranslationTable");
			TapChild(go.transform, "btnCancel", ctrl, "OnClickCancel", "Cancel");
			TapChild(go.transform, "btnDone", ctrl, "OnClickDone", "Done");
			TapChild(go.transform, "btnSetInitValue", ctrl, "OnClickSetInitValue", "Set initial values");
		} });

		// AppManager.cs:682-762: the lock screen's title, its digit buttons (each passes its digit) and
		// delete button; the wrong-code message (:745; its code markers are in the boot table).
		Set("AppManager.canvScreeLock", new Spec { Then = go =>
		{
			var app = go.GetComponentInParent<AppManager>();
			Localized(Child(go.transform, "label"), "Screen Locked");
			for (int n = 0; n <= 9; n++) TapChild(go.transform, "btnNum" + n, app, "OnClickNumberOnScreenLock", argument: n);
			TapChild(go.transform, "btnDel", app, "OnClickDelOnScreenLock");
		} });
		Set("AppManager.objErrorPassCode", new Spec { Under = "canvScreeLock", Then = go => Localized(go, "Wrong Passcode") });

		// DispSettingGridController.cs:88-92: a row's Button calls CheckItemRow.OnClick; the check
		// mark is blank art (CheckItemRow.cs:39).
		Set("DispSettingGridController.prefabCheckItemRow", new Spec
		{
			With = new[] { typeof(CheckItemRow), typeof(Button) },
			Then = go => Wire(go.GetComponent<Button>(), go.GetComponent<CheckItemRow>(), "OnClick"),
		});
		Set("CheckItemRow.objCheckMark", new Spec { With = new[] { typeof(RawImage) } });
		// The gridlines in the list's rows and grid cells are blank art (InventoryItemRow.cs:69-75,
		// InventoryItemCell.cs:48-55).
		Set("InventoryItemRow.objGridline", new Spec { With = new[] { typeof(RawImage) } });
		Set("InventoryItemCell.objGridline", new Spec { With = new[] { typeof(RawImage) } });
		// TranslationController.cs:153-158: one row per UI string.
		Set("TranslationController.prefabTranslationRow", new Spec { With = new[] { typeof(TranslationRow) } });
	}

	/// <summary>A SettingController text field whose onEndEdit calls the named handler.</summary>
	static Spec EndEdit(string handler) => new Spec
	{
		Then = go => go.GetComponent<InputField>().onEndEdit.AddPersistentListener(go.GetComponentInParent<SettingController>(), handler),
	};

	/// <summary>A field's spec whose object gets, just before it, a label for each key (its caption),
	/// and then runs more.</summary>
	static Spec Captioned(Spec spec, params string[] keys) => Captioned(spec, null, keys);
	static Spec Captioned(Spec spec, Action<GameObject> after, params string[] keys) => new Spec
	{
		Length = spec.Length, With = spec.With, Active = spec.Active, Under = spec.Under, Value = spec.Value,
		Then = go =>
		{
			spec.Then?.Invoke(go);
			foreach (string key in keys) Caption(go, key);
			after?.Invoke(go);
		},
	};

	/// <summary>A row's button, in the field's place, that holds its caption and the field's object.</summary>
	static Action<GameObject> SettingsRow<T>(string button, string method, string key = null) where T : Component => go =>
	{
		var row = TapChild(go.transform.parent, button, go.GetComponentInParent<T>(), method, key);
		row.transform.SetSiblingIndex(go.transform.GetSiblingIndex());
		go.transform.SetParent(row.transform, false);
	};
}
