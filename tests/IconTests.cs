// The icon jobs: the picker (preset, recent and own icons, edit mode, paging), the icon view popup,
// the default icons, and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class IconTests
{
	/// <summary>
	/// This clicks one button of the picker's icon-type segment; callers append an index. Here [0]
	/// leads to the preset categories, [1] to own icons (with btnAdd) and [2] to recently picked
	/// icons.
	/// </summary>
	const string Tab = "click SelectIconController.segmentIconType.btnSegItems";
	/// <summary>
	/// This adds one own icon from the file named by UM_CAMERA_IMAGE. It runs with the picker
	/// already open on the own-icon tab, where btnAdd lives.
	/// </summary>
	static readonly string[] AddOwnIcon = { "click SelectIconController.btnAdd", "click btnTakePhoto", "click SelectIconController.btnOrgIconAddEditPopOK" };

	/// <summary>A photo for the camera stand-in (UM_CAMERA_IMAGE) in the test's folder.</summary>
	static void Photo(App app, int width, int height, byte red)
	{
		var tex = new Texture2D(width, height);
		var pixels = new Color32[width * height];
		// Every pixel gets the same colour, and only red comes from the argument. Two photos with
		// different red values therefore give different PNG bytes, which the edit test relies on.
		Array.Fill(pixels, new Color32(red, 60, 60, 255));
		tex.SetPixels32(pixels);
		string file = Path.Combine(app.Dir, "photo.png");
		File.WriteAllBytes(file, tex.EncodeToPNG());
		Environment.SetEnvironmentVariable("UM_CAMERA_IMAGE", file);
	}

	/// <summary>
	/// This counts dump lines that start with the given text. For example, "10000" matches own-icon
	/// buttons 1000000 to 1000099, such as "1000080 [button]".
	/// </summary>
	static int Count(string screen, string line) => screen.Split('\n').Count(l => l.StartsWith(line));
	/// <summary>
	/// With the default empty file name, the result is the Documents folder itself.
	/// </summary>
	static string Docs(App app, string file = "") => Path.Combine(app.Dir, "Documents", file);
	/// <summary>
	/// The query must name its count column N; only the first row is read.
	/// </summary>
	static int Rows(string sql) => (int)new SqliteDatabase(DataManager.DBName, false).ExecuteQuery(sql, null).Rows[0]["N"];

	/// <summary>A new item named Soap whose icon is a new own icon (1000000), saved.</summary>
	static void ItemWithOwnIcon(App app)
	{
		// The item picker is switched to the own-icon tab before AddOwnIcon. On a fresh app, the
		// icon added is the first own id, 1000000, which is then picked and saved with the item.
		app.Run("call InventoryListController.OnClickAddItem", "type inputItemName \"Soap\"", "call InputItemController.OnClickIcon", Tab + "[1]");
		app.Run(AddOwnIcon);
		app.Run("click 1000000", "call InputItemController.OnClickDone");
	}

	[Fact]
	public void PresetIconPickedInSettingsIsKeptShownAndStartsNewItems()
	{
		using var app = new App();
		app.Run("click menuItemSetting", "call SettingController.OnClickDefaultItemIcon");
		string screen = app.Show();
		// The preset picker lists 24 category cells, so index 23 is the last one.
		Assert.Equal(24, Count(screen, "prefabCategoryCell [button]"));
		Assert.Contains("textName \"Symbol\"", screen);
		Assert.Contains("textName \"Others\"", screen);
		Assert.Contains("[browser] open http", app.Run("click IconCategoryCell[23]"));
		app.Run("click IconCategoryCell[0]");
		Assert.Contains("1014 [button]", app.Show());
		app.Run("click 1014");
		screen = app.Show();
		// Picking 1014 closes the picker, so its button is gone. The settings row shows the icon
		// at 3x3, the size preset textures have here (see the width test below).
		Assert.DoesNotContain("1014 [button]", screen);
		Assert.Contains("imgDefaultItemIcon [image 3x3]", screen);
		// The picked icon stays whole: in the settings and when its category opens again.
		app.Run("call SettingController.OnClickDefaultItemIcon", "click IconCategoryCell[0]");
		Assert.Contains("1014 [button]", app.Show());
		app.Run("click SelectIconController.objBtnClose");
		Assert.Contains("imgDefaultItemIcon [image 3x3]", app.Show());
		// Booting again shows the picked default survived the restart.
		app.Boot();
		Assert.Equal(1014, SettingData.Instance.defaultItemIconID);
		app.Run("call InventoryListController.OnClickAddItem", "type inputItemName \"Tea\"", "call InputItemController.OnClickDone");
		// An item saved without choosing an icon takes the default item icon, 1014.
		Assert.Equal(1, Rows("SELECT COUNT(*) AS N FROM T_ITEMS WHERE ItemName = 'Tea' AND IconID = 1014"));
		app.NoErrors();
	}

	[Theory]
	[InlineData("click SelectIconController.objBtnBack", true)]
	[InlineData("call SlideGripEventRecver.OnBeginDrag @0,0|call SlideGripEventRecver.OnDrag @150,0|call SlideGripEventRecver.OnDrag @300,0|call SlideGripEventRecver.OnDrag @450,0|call SlideGripEventRecver.OnDrag @600,0|call SlideGripEventRecver.OnEndDrag @700,0", true)]
	[InlineData("call SlideGripEventRecver.OnBeginDrag @0,0|call SlideGripEventRecver.OnDrag @-150,0|call SlideGripEventRecver.OnDrag @-300,0|call SlideGripEventRecver.OnDrag @-450,0|call SlideGripEventRecver.OnDrag @-600,0|call SlideGripEventRecver.OnEndDrag @-700,0", false)]
	public void BackAndARightSwipeReturnToTheCategories(string input, bool back)
	{
		using var app = new App();
		app.Run("click menuItemSetting", "call SettingController.OnClickDefaultGroupIcon", "click IconCategoryCell[22]");
		Assert.Contains("23001 [button]", app.Show());
		// Each case packs its calls into one string separated by '|'.
		app.Run(input.Split('|'));
		string screen = app.Show();
		// "Symbol" is a category name, so its presence means the category list is shown.
		Assert.Equal(back, screen.Contains("textName \"Symbol\""));
		Assert.Equal(!back, screen.Contains("23001 [button]"));
		app.NoErrors();
	}

	[Fact]
	public void RecentTabListsPickedIconsAndThePickerOpensOnTheTabUsedLast()
	{
		using var app = new App();
		// The group default is set to 1002 and the item default to 5001. The group picker then
		// opens on the recent tab.
		app.Run("click menuItemSetting", "call SettingController.OnClickDefaultGroupIcon", "click IconCategoryCell[0]", "click 1002");
		app.Run("call SettingController.OnClickDefaultItemIcon", "click IconCategoryCell[4]", "click 5001");
		app.Run("call SettingController.OnClickDefaultGroupIcon", Tab + "[2]");
		string screen = app.Show();
		Assert.Contains("5001 [button]", screen);
		Assert.Contains("1002 [button]", screen);
		app.Run("click 5001");
		Assert.Equal(5001, SettingData.Instance.defaultFolderIconID);
		// The item picker reopens on the recent tab, since 5001 is listed and no category name is.
		app.Run("call SettingController.OnClickDefaultItemIcon");
		screen = app.Show();
		Assert.Contains("5001 [button]", screen);
		Assert.DoesNotContain("textName \"Symbol\"", screen);
		app.NoErrors();
	}

	[Fact]
	public void OwnIconFromAPhotoIsSavedListedPickedAndShownOnTheItemRow()
	{
		using var app = new App();
		// With no photo file set, choosing a photo is cancelled. OK then stays off until an image
		// is loaded.
		Environment.SetEnvironmentVariable("UM_CAMERA_IMAGE", null);
		app.Run("call InventoryListController.OnClickAddItem", "type inputItemName \"Soap\"", "call InputItemController.OnClickIcon", Tab + "[1]", "click SelectIconController.btnAdd");
		Assert.Contains("[gallery] cancelled", app.Run("click btnChoosePhoto"));
		Assert.Contains("btnOrgIconAddEditPopOK [button off]", app.Show());
		app.Run("click btnOrgIconAddEditPopCancel");
		Assert.DoesNotContain("textPopTitle", app.Show());
		// A non-square 300x200 photo; after the trim choice, the thumbnail preview is 512x512.
		Photo(app, 300, 200, 200);
		app.Run("click SelectIconController.btnAdd", "click btnChoosePhoto", "click SelectIconController.segTrimShape.btnSegItems[1]");
		Assert.Contains("rawImageThumb [image 512x512]", app.Show());
		app.Run("click SelectIconController.btnOrgIconAddEditPopOK");
		string file = (string)new SqliteDatabase(DataManager.DBName, false).ExecuteQuery("SELECT ImageFileName FROM T_ORG_ICONS WHERE IconID = 1000000", null).Rows[0]["ImageFileName"];
		// Saving writes the image, plus a copy whose name has "Th" in front, into Documents.
		Assert.True(File.Exists(Docs(app, file)) && File.Exists(Docs(app, "Th" + file)));
		string screen = app.Show();
		// The own icon's button shows its 128x128 thumbnail on the next dump line.
		Assert.Contains("1000000 [button]\n  imgThumb [image 128x128]", screen);
		Assert.DoesNotContain("textPopTitle", screen);
		app.Run("click 1000000");
		Assert.Contains("imgIcon [image 128x128]", app.Show());
		app.Run("call InputItemController.OnClickDone");
		// The saved item (row 1) shows the own icon's thumbnail next to its name.
		Assert.Contains("1 [button]\n  imgThumb [image 128x128]\n  textName \"Soap\"", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void EditModeChangesAndDeletesOwnIcons()
	{
		using var app = new App();
		Photo(app, 300, 300, 200);
		app.Run("click menuItemSetting", "call SettingController.OnClickDefaultGroupIcon", Tab + "[1]");
		app.Run(AddOwnIcon);
		// Adding twice gives own icons 1000000 and 1000001.
		app.Run(AddOwnIcon);
		string file = DataManager.Instance.GetOrgIconFileName(1000001);
		// The bytes are kept so the change below can be shown to rewrite the same file.
		byte[] before = File.ReadAllBytes(Docs(app, file));
		// In edit mode, clicking an icon selects it; the delete button counts the selection.
		app.Run("click SelectIconController.objBtnEdit", "click 1000001");
		Assert.Contains("textDelete \"Delete (1)\"", app.Show());
		app.Run("click SelectIconController.btnChange");
		string screen = app.Show();
		Assert.Contains("textPopTitle \"Edit Custom Icon\"", screen);
		Assert.Contains("textFileName \"" + file + "\"", screen);
		Photo(app, 400, 300, 20);
		// The new photo is 400x300 with red 20, so its bytes differ from the first photo's while
		// the file name stays the same.
		app.Run("click btnTakePhoto", "click SelectIconController.segTrimShape.btnSegItems[0]", "click SelectIconController.btnOrgIconAddEditPopOK");
		Assert.NotEqual(before, File.ReadAllBytes(Docs(app, file)));
		Assert.Contains("1000001 [button]\n  imgThumb [image 128x128]", app.Show());
		// Both own icons are selected, deleted after the confirm panel's OK, and Done leaves edit
		// mode.
		app.Run("click 1000000", "click 1000001", "click SelectIconController.btnDelete");
		Assert.Contains("textYesBtnNoMessage \"Delete\"", app.Show());
		app.Run("call CommonActionPanelController.OnClickOK", "click SelectIconController.objBtnDone");
		screen = app.Show();
		Assert.Equal(0, Count(screen, "10000"));
		Assert.Contains("objBtnEdit [button]", screen);
		// Only the database remains in Documents: both images and their "Th" copies are removed.
		Assert.Equal(new[] { "mydata.db" }, Directory.GetFiles(Docs(app)).Select(Path.GetFileName));
		Assert.Equal(0, Rows("SELECT COUNT(*) AS N FROM T_ORG_ICONS"));
		app.NoErrors();
	}

	[Theory]
	[InlineData("item")]
	[InlineData("current")]
	[InlineData("none")]
	public void AnOwnIconInUseIsKept(string user)
	{
		using var app = new App();
		Photo(app, 300, 300, 200);
		if (user == "item") ItemWithOwnIcon(app);
		app.Run("click menuItemSetting", "call SettingController.OnClickDefaultItemIcon", Tab + "[1]");
		if (user != "item") app.Run(AddOwnIcon);
		// Clicking the icon makes it the default and closes the picker, which is then opened
		// again.
		if (user == "current") app.Run("click 1000000", "call SettingController.OnClickDefaultItemIcon");
		app.Run("click SelectIconController.objBtnEdit", "click 1000000");
		string screen = app.Show();
		bool used = user != "none";
		// An icon in use cannot be selected for deletion: the count stays 0, the warning shows,
		// and Delete is off.
		Assert.Contains("textDelete \"Delete (" + (used ? 0 : 1) + ")\"", screen);
		Assert.Equal(used, screen.Contains("textDelWarn \"Can't delete icons in use.\""));
		Assert.Equal(used, screen.Contains("btnDelete [button off]"));
		if (!used) app.Run("click SelectIconController.btnDelete", "call CommonActionPanelController.OnClickOK");
		Assert.Equal(used ? 1 : 0, Rows("SELECT COUNT(*) AS N FROM T_ORG_ICONS"));
		app.NoErrors();
	}

	[Fact]
	public void MoreThanEightyOwnIconsPage()
	{
		using var app = new App();
		Photo(app, 300, 300, 200);
		app.Run("click menuItemSetting", "call SettingController.OnClickDefaultGroupIcon", Tab + "[1]");
		app.Run(AddOwnIcon);
		string file = DataManager.Instance.GetOrgIconFileName(1000000);
		// Eighty more rows share the first icon's file, giving ids 1000001 to 1000080, 81 in all.
		for (int i = 0; i < 80; i++) DataManager.Instance.InsertNewOrgIcon(file);
		// Closing and reopening the picker reloads the list from the database.
		app.Run("click SelectIconController.objBtnClose", "call SettingController.OnClickDefaultGroupIcon");
		string screen = app.Show();
		// The picker opens on the page of the newest 80 icons (1000001 to 1000080) with the add
		// button. There is no next page.
		Assert.Equal(80, Count(screen, "10000"));
		Assert.Contains("1000080 [button]", screen);
		Assert.DoesNotContain("1000000 [button]", screen);
		Assert.Contains("btnAdd [button]", screen);
		Assert.DoesNotContain("btnPageNext", screen);
		// The previous page holds only 1000000, with neither the add button nor a further previous
		// page.
		app.Run("click SelectIconController.btnPagePrev");
		screen = app.Show();
		Assert.Equal(1, Count(screen, "10000"));
		Assert.Contains("1000000 [button]", screen);
		Assert.DoesNotContain("btnAdd", screen);
		Assert.DoesNotContain("btnPagePrev", screen);
		app.Run("click SelectIconController.btnPageNext");
		Assert.Contains("1000080 [button]", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void IconViewPopupShowsTheIconAndItsChangeButtonOpensThePicker()
	{
		using var app = new App();
		Photo(app, 300, 300, 200);
		ItemWithOwnIcon(app);
		app.Run("click InventoryItemRow[0]", "call InputItemController.OnClickIcon");
		// The icon view popup shows the own icon at its full 512x512 size rather than the
		// thumbnail.
		Assert.Contains("imgIcon [image 512x512]", app.Show());
		app.Run("click btnCloseIconView");
		Assert.DoesNotContain("imgIcon [image 512x512]", app.Show());
		app.Run("call InputItemController.OnClickIcon", "click btnChangeIcon", Tab + "[0]", "click IconCategoryCell[0]", "click 1002");
		Assert.Contains("imgIcon [image 3x3]", app.Show());
		// Picking preset 1002 through the popup saves it on the item's row.
		Assert.Equal(1, Rows("SELECT COUNT(*) AS N FROM T_ITEMS WHERE ItemName = 'Soap' AND ItemID > 0 AND IconID = 1002"));
		// The own icon the item had stays whole for the others that show it.
		app.Run("call InputItemController.OnClickIcon", "click btnChangeIcon", Tab + "[2]");
		Assert.Contains("1000000 [button]\n  imgThumb [image 128x128]", app.Show());
		app.NoErrors();
	}

	[Theory]
	[InlineData(999, 0)]
	[InlineData(1014, 3)]
	[InlineData(23002, 0)]
	[InlineData(1000000, 128)]
	[InlineData(1000001, 0)]
	public void PresetIconIdsHaveFourToSixDigitsAndOwnIconIdsSevenOrMore(int id, int width)
	{
		using var app = new App();
		Photo(app, 300, 300, 200);
		app.Run("click menuItemSetting", "call SettingController.OnClickDefaultGroupIcon", Tab + "[1]");
		app.Run(AddOwnIcon);
		Texture2D tex = DataManager.Instance.GetIconTextureWithID(id);
		// A missing texture counts as width 0, so one assertion covers both outcomes.
		Assert.Equal(width, tex == null ? 0 : tex.width);
	}
}
