// The scene table: for each scene, its root objects and components, and the few facts that the
// scripts need and can't get by default (SceneBuilder fills every other serialized field).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	public const string BootScene = "Boot";

	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		[BootScene] = Boot,
		["InitialScene"] = () => Root("NewDBDialog", typeof(NewDBDialog)),
		["MainScene"] = MainScene,
	};

	/// <summary>SceneManager's builder: makes the named scene's root objects.</summary>
	public static void Build(string name)
	{
		if (Specs.Count == 0) AddSpecs();
		if (!table.TryGetValue(name, out var build)) throw new ArgumentException("no scene " + name + " in the table");
		build();
	}

	static void Set(string field, Spec spec) => Specs[field] = spec;

	static readonly FieldInfo localizerKey = typeof(TextLocalizer).GetField("sKey", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>A TextLocalizer on the object's Text that shows a localized key (TextLocalizer.cs:77-88).</summary>
	static void Localized(GameObject go, string key)
	{
		bool active = go.activeSelf;
		go.SetActive(false);
		if (go.GetComponent<Text>() == null) go.AddComponent<Text>();
		localizerKey.SetValue(go.AddComponent<TextLocalizer>(), key);
		go.SetActive(active);
	}

	/// <summary>A fixed label: a new child, named after its key, that shows the localized key.</summary>
	static GameObject Label(Transform parent, string key)
	{
		var go = Child(parent, key);
		Localized(go, key);
		return go;
	}

	/// <summary>A fixed label just before an object (its caption).</summary>
	static void Caption(GameObject go, string key) => Label(go.transform.parent, key).transform.SetSiblingIndex(go.transform.GetSiblingIndex());

	/// <summary>A field's button (made on its object) wired to the handler that the owner T names,
	/// with the scene's fixed argument if any, and its label if a key is given.</summary>
	static Spec Tap<T>(string method, string key = null, string under = null, object argument = null) where T : Component => new Spec
	{
		Under = under, With = new[] { typeof(Button) },
		Then = go =>
		{
			Wire(go.GetComponent<Button>(), go.GetComponentInParent<T>(), method, argument);
			if (key != null) Label(go.transform, key);
		},
	};

	/// <summary>A button that no field holds, under a parent, wired to a target's handler.</summary>
	static Button TapChild(Transform parent, string name, Object target, string method, string key = null, object argument = null)
	{
		var button = Child(parent, name, typeof(Button)).GetComponent<Button>();
		Wire(button, target, method, argument);
		if (key != null) Label(button.transform, key);
		return button;
	}

	/// <summary>A segment's buttons (SegmentController.cs:45 wires them itself), each labelled by a key ("" for none).</summary>
	static Spec LabelledSegments(params string[] keys) =>
		new Spec { Then = NamedSegments(keys.Select((key, i) => ("btnSegItems[" + i + "]", key)).ToArray()) };

	static void AddSpecs()
	{
		// Boot scene. AppManager.cs:37-67: the error canvas is authored inactive, with its help
		// button; the lock canvas holds its four code markers (blank art; its keys and wrong-code
		// message: SettingsScenes.cs).
		Set("AppManager.objCanvasError", new Spec { Active = false, With = new[] { typeof(Canvas) } });
		Set("AppManager.textErrorMessage", new Spec { Under = "objCanvasError", Then = go => TapChild(go.transform.parent, "btnHelp", go.GetComponentInParent<AppManager>(), "OnClickErrorHelp") });
		Set("AppManager.objCodeDisplay", new Spec { Length = 4, Under = "canvScreeLock", With = new[] { typeof(RawImage) } });
		Set("AppManager.commonActionPanelCtrl", new Spec { With = new[] { typeof(Canvas) } });
		// The confirm dialog (boot scene, AppManager.cs:561). CommonActionPanelController.cs:101-105:
		// without a message, its own yes button shows the text and calls OnClickOK (:189); a cancel
		// button calls OnClickCancel (:177).
		Set("CommonActionPanelController.rectDialog", new Spec
		{
			Then = go =>
			{
				TapChild(go.transform, "btnCancel", go.GetComponentInParent<CommonActionPanelController>(), "OnClickCancel", "Cancel");
			},
		});
		Set("CommonActionPanelController.objButtonYesNoMessage", new Spec
		{
			Under = "rectDialog", With = new[] { typeof(Button) },
			Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<CommonActionPanelController>(), "OnClickOK"),
		});
		Set("CommonActionPanelController.textYesBtnNoMessage", new Spec { Under = "objButtonYesNoMessage" });
		// :107-110: with a message, the message and the yes button (OnClickOK) show together.
		Set("CommonActionPanelController.rectMessage", new Spec { Under = "rectMesAndYesBtn" });
		Set("CommonActionPanelController.textMessage", new Spec { Under = "rectMessage" });
		Set("CommonActionPanelController.rectButtonYes", new Spec
		{
			Under = "rectMesAndYesBtn", With = new[] { typeof(Button) },
			Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<CommonActionPanelController>(), "OnClickOK"),
		});
		Set("CommonActionPanelController.textYesBtn", new Spec { Under = "rectButtonYes" });
		AddMainSpecs();
		AddListArea(table);
		AddCheckSearchArea(table);
		AddNotesArea(table);
		AddSettingsArea(table);
		AddIconArea(table);
	}

	// Each area of the app adds its scenes and field specs in its own file.
	static partial void AddListArea(Dictionary<string, Action> scenes);
	static partial void AddCheckSearchArea(Dictionary<string, Action> scenes);
	static partial void AddNotesArea(Dictionary<string, Action> scenes);
	static partial void AddSettingsArea(Dictionary<string, Action> scenes);
	static partial void AddIconArea(Dictionary<string, Action> scenes);

	static void Boot()
	{
		Root("AppManager", typeof(AppManager));
		Root("DataManager", typeof(DataManager));
		Root("SettingData", typeof(SettingData));
		Root("ColorManager", typeof(ColorManager));
	}
}
