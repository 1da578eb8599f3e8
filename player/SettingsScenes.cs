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
		// (SegmentController.cs:45 wires them itself), labelled by their localized keys.
		Set("SettingController.segDefaultRange", LabelledSegments(GlobalDefine.DF_MORE_FEWER_TEXTS));
		Set("SettingController.segNewItem", LabelledSegments("First", "Last"));
		Set("SettingController.segDateOrder", LabelledSegments("YMD", "MDY", "DMY"));
		Set("SettingController.segShareType", LabelledSegments("Screenshot", "Text", "Both"));
		Set("ScreenLockSettingController.segScreenLock", LabelledSegments(GlobalDefine.DF_SCREEN_LOCK_TEXTS));

		// SettingController.cs:113-156: each switch's Button calls OnOffButton.OnClick.
		foreach (string f in new[] { "btnOnOffConfirmDelete", "btnOnOffClearDate", "btnOnOffCopyDate", "btnOnOffBadge",
			"btnOnOffNotification", "btnOnOffZeroSuppress", "btnOnOffGridlineInList", "btnOnOffGridlineInGrid",
			"btnOnOffGridlineInIcon", "btnOnOffEnergySaving" })
			Set("SettingController." + f, new Spec { Then = go => Wire(go.GetComponent<Button>(), go.GetComponent<OnOffButton>(), "OnClick") });

		// SettingController.cs:172-394: the text fields' end-edit handlers.
		EndEdit("inputRootGroupName", "EndEditRootGroupName");
		EndEdit("inputDefaultDateLabel", "EndEditDateLabel");
		EndEdit("inputDefaultSuffix", "EndEditSuffix");
		EndEdit("inputDateDelim", "EndEditDateDelim");
		EndEdit("inputDecimalPoint", "EndEditDecimalPoint");

		// AppManager.cs:684-696: the lock screen's title (its code markers and error are in the boot table).
		Set("AppManager.canvScreeLock", new Spec { Then = go => Localized(Child(go.transform, "label"), "Screen Locked") });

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
	static void EndEdit(string field, string handler) => Set("SettingController." + field, new Spec
	{
		Then = go => go.GetComponent<InputField>().onEndEdit.AddPersistentListener(go.GetComponentInParent<SettingController>(), handler),
	});
}
