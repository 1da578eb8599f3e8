// The scene table: MainScene, the five tabs, the footer and the shared dialogs.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
	static readonly string[] tabs = { "List", "Check", "Notes", "Search", "Setting" };
	static readonly string[] tabKeys = { "Menu_List / Input", "Menu_Check", "Menu_Notes", "Menu_Search", "Menu_Settings" };

	static void AddMainSpecs()
	{
		// CanvasController.cs:14-18: each tab canvas carries its controller (Show*Canvas reads it).
		Set("CanvasController.canvList", new Spec { With = new[] { typeof(Canvas), typeof(InventoryListController) } });
		Set("CanvasController.canvCheck", new Spec { With = new[] { typeof(Canvas), typeof(InventoryCheckListController) } });
		Set("CanvasController.canvNotes", new Spec { With = new[] { typeof(Canvas), typeof(TabNotesController) } });
		Set("CanvasController.canvSearch", new Spec { With = new[] { typeof(Canvas), typeof(InventorySearchController) } });
		Set("CanvasController.canvSetting", new Spec { With = new[] { typeof(Canvas), typeof(SettingController) } });
	}

	static void MainScene()
	{
		// The footer is built first, so that its items Start before CanvasController.Start marks
		// the list tab (CanvasController.cs:60, FooterMenuItem.cs:22-27).
		var footer = Root("canvFooterMenu", typeof(Canvas));
		Set("CanvasController.canvFooterMenu", new Spec { Value = footer.GetComponent<Canvas>() });
		var buttons = new Button[tabs.Length];
		for (int i = 0; i < tabs.Length; i++)
		{
			var item = Child(footer.transform, "menuItem" + tabs[i], typeof(FooterMenuItem), typeof(Button));
			Localized(item.GetComponent<FooterMenuItem>().textMenu.gameObject, tabKeys[i]);
			buttons[i] = item.GetComponent<Button>();
			Set("CanvasController.menuItem" + tabs[i], new Spec { Value = item.GetComponent<FooterMenuItem>() });
		}
		var main = Root("CanvasController", typeof(CanvasController)).GetComponent<CanvasController>();
		for (int i = 0; i < tabs.Length; i++) Wire(buttons[i], main, "Show" + tabs[i] + "Canvas");
	}
}
