// The settings tab and its screens (screen lock, grid display, translation), the passcode lock, the
// reminder time, the badge and the reminders.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Items are seeded through DataManager.Instance.InsertItem before Boot so they load at start. Each
/// test then reads the screen, the output log, or the settings after a restart.
/// </summary>
public class SettingsTests
{
	/// <summary>
	/// These two commands switch between the settings tab and the list tab, and several tests go
	/// through the list to rebuild the settings screen.
	/// </summary>
	const string Settings = "click menuItemSetting";
	const string List = "click menuItemList";

	/// <summary>
	/// AddItem gives every field a default, so a test sets only the fields it checks. Date fields
	/// take year*10000 + month*100 + day integers like those from Ymd.
	/// </summary>
	static void AddItem(string name, decimal count, decimal incr = 1, string unit = "", int baseDate = 0, int adv = 0, int warn = 0,
		int type = 0, int parent = 0, int order = 0) =>
		DataManager.Instance.InsertItem(new ItemModel
		{
			sItemName = name, mNumberOfPieces = count, mIncrDecr = incr, sNumerative = unit, sDateLabel = "", iBaseDate = baseDate,
			iAdvisoryDate = adv, iWarningDate = warn, iItemType = type, iParentItemID = parent, iItemOrder = order, iIconID = 1002,
		});

	/// <summary>
	/// Ymd turns a number of days from today into that integer form. For example, 0 gives today and
	/// -1 gives yesterday, which puts an item's date in the past.
	/// </summary>
	static int Ymd(int days)
	{
		DateTime d = DateTime.Now.AddDays(days);
		return d.Year * 10000 + d.Month * 100 + d.Day;
	}

	/// <summary>
	/// Lines trims each line before it tests the prefix, so nested screen entries match whatever
	/// their indent, and the results come back trimmed.
	/// </summary>
	static string[] Lines(string screen, string prefix) =>
		screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(prefix)).ToArray();

	/// <summary>The screen lock page: locked at launch, with a passcode keyed in.</summary>
	static void LockAtLaunch(App app, string code)
	{
		// Segment 1 is the launch lock, which shows on the settings screen as "Launch".
		app.Run(Settings, "click btnScreenLock", "click ScreenLockSettingController.segScreenLock.btnSegItems[1]", "click btnPasscode");
		// The dialog gets one OnClickNumber call per digit of the code.
		app.Run(code.Select(c => "call NumberInputDialog.OnClickNumber " + c).ToArray());
		// OK stores the passcode, and going back leaves the lock page.
		app.Run("call NumberInputDialog.OnClickOK", "click btnBack");
	}

	// ---------------- one test per job ----------------

	[Fact]
	public void TextSettingsShowOnTheListAndInNewItemsAndAreKept()
	{
		using var app = new App();
		// The count 1.5 with a step of 0.5 lets the decimal mark show up on the list.
		AddItem("Milk", 1.5m, incr: 0.5m, baseDate: 20260305);
		// The restart loads the inserted item, which the list would not show otherwise.
		app.Boot();
		app.Run(Settings,
			"type SettingController.inputRootGroupName \"Home\"",
			"type SettingController.inputDefaultDateLabel \"Best before\"",
			"type SettingController.inputDefaultSuffix \"pcs\"",
			"type SettingController.inputDateDelim \"-\"",
			"type SettingController.inputDecimalPoint \",;\"",
			List);
		string list = app.Show();
		Assert.Contains("textCurGpName \"Home\"", list);
		// 1.5 is shown with the chosen decimal mark, as "1,5".
		Assert.Contains("textNumOfItem \"1,5\"", list);
		// The default date order is month, day, year with leading zeros suppressed, and here it
		// uses the typed "-" as the delimiter.
		Assert.Contains("textBaseDate \"3-5-2026\"", list);
		app.NoErrors();
		// Adding an item and pressing Done straight away gives a new item that takes the default
		// unit and the default date label.
		app.Run("call InventoryListController.OnClickAddItem", "call InputItemController.OnClickDone");
		list = app.Show();
		Assert.Contains("textUnit \"pcs\"", list);
		Assert.Contains("textDateCapt \"Best before\"", list);

		// The restart shows that each text setting is read back from storage, not kept only in
		// memory.
		app.Boot();
		app.Run(Settings);
		string settings = app.Show();
		Assert.Contains("inputRootGroupName [input \"Home\"]", settings);
		Assert.Contains("inputDefaultDateLabel [input \"Best before\"]", settings);
		Assert.Contains("inputDefaultSuffix [input \"pcs\"]", settings);
		Assert.Contains("inputDateDelim [input \"-\"]", settings);
		Assert.Contains("inputDecimalPoint [input \",\"]", settings);
		app.NoErrors();
	}

	[Fact]
	public void SegmentsAndSwitchesAreSavedAndKeptAfterARestart()
	{
		using var app = new App();
		// The switches in offToOn are off by default and those in onToOff are on, so a single
		// click flips each one.
		string[] offToOn = { "btnOnOffClearDate", "btnOnOffCopyDate", "btnOnOffBadge", "btnOnOffNotification", "btnOnOffGridlineInList",
			"btnOnOffGridlineInGrid", "btnOnOffGridlineInIcon", "btnOnOffEnergySaving" };
		string[] onToOff = { "btnOnOffConfirmDelete", "btnOnOffZeroSuppress" };
		// Each tuple names a segment control, the index clicked in it, and the label that item
		// should show once it is selected.
		var segments = new[] { ("segDefaultRange", 1, "or more"), ("segNewItem", 0, "First"), ("segDateOrder", 2, "DMY"), ("segShareType", 2, "Both") };
		app.Run(Settings);
		string output = app.Run(offToOn.Concat(onToOff).Select(f => "click SettingController." + f)
			.Concat(segments.Select(s => "click SettingController." + s.Item1 + ".btnSegItems[" + s.Item2 + "]")).ToArray());
		// Exactly two of the switches ask for the notifications permission when turned on.
		Assert.Equal(2, Regex.Matches(output, @"\[notifications\] permission asked").Count);

		app.Boot();
		app.Run(Settings);
		string settings = app.Show();
		foreach (string f in offToOn) Assert.Contains(f + " [button] [switch on]", settings);
		foreach (string f in onToOff) Assert.Contains(f + " [button] [switch off]", settings);
		// The pattern needs the selected segment item to be followed, on the next indented line,
		// by its label.
		foreach (var (_, i, label) in segments) Assert.Matches("btnSegItems\\[" + i + "\\] \\[button\\] \\[selected\\]\n  .* \"" + label + "\"", settings);
		// The energy saving switch, now on, sets the target frame rate to 30 after the restart.
		Assert.Equal(30, Application.targetFrameRate);
		// Turning a switch off asks nothing.
		Assert.DoesNotContain("permission", app.Run("click SettingController.btnOnOffBadge"));
		app.NoErrors();
	}

	[Fact]
	public void TheReminderTimeIsChosenWithTheSpinnersAndKept()
	{
		using var app = new App();
		app.Run(Settings, "click btnNotificationTime");
		// The time dialog opens on 12 hours, which is the default reminder time also seen in the
		// scheduled reminders.
		Assert.Contains("12 \"12\" [toggle on]", app.Show());
		// CarouselToggler[0] sets the hours and [1] sets the minutes. Closing the dialog stores
		// the time and shows it as "9:30".
		app.Run("call CarouselToggler[0].SnapTo 9", "call CarouselToggler[1].SnapTo 30", "call TimeInputDialog.OnClickClose");
		string screen = app.Show();
		Assert.Contains("textNotificationTime \"9:30\"", screen);
		// Once the dialog is closed, none of its toggles are left on screen.
		Assert.DoesNotContain("[toggle", screen);
		app.Boot();
		app.Run(Settings);
		Assert.Contains("textNotificationTime \"9:30\"", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void ScreenLockSettingsSetTheModeAndThePasscode()
	{
		using var app = new App();
		app.Run(Settings, "click btnScreenLock");
		// The passcode starts as "0000".
		Assert.Contains("textPasscode \"0000\"", app.Show());
		app.Run("click ScreenLockSettingController.segScreenLock.btnSegItems[1]", "click btnPasscode",
			"call NumberInputDialog.OnClickNumber 4", "call NumberInputDialog.OnClickNumber 2", "call NumberInputDialog.OnClickOK");
		// Keying 4 then 2 is padded to four digits, so the passcode shows as "0042".
		Assert.Contains("textPasscode \"0042\"", app.Show());
		app.Run("click btnBack");
		string screen = app.Show();
		Assert.Contains("textScreenLock \"Launch\"", screen);
		// Going back returns to the settings screen, with its footer item still selected.
		Assert.Contains("textMenu \"Settings\" <fontSelected>", screen);
		Assert.DoesNotContain("textPasscode", screen);
		// Two scenes are loaded, so the lock page left no extra scene behind.
		Assert.Equal(2, SceneManager.sceneCount);
		app.Boot();
		// With the launch lock on, the next start opens on the lock screen.
		Assert.Contains("\"Screen Locked\"", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void TheLockAtLaunchLightsTheDigitsAndOpensWithTheRightCode()
	{
		using var app = new App();
		LockAtLaunch(app, "1234");
		app.Boot();
		Assert.Contains("label \"Screen Locked\"", app.Show());
		app.Run("click btnNum1", "click btnNum9");
		// Each digit typed lights one code display entry, so two digits give two entries.
		Assert.Equal(2, Lines(app.Show(), "objCodeDisplay").Length);
		app.Run("click btnDel");
		// btnDel clears the last digit, leaving one entry with no image.
		Assert.Equal(new[] { "objCodeDisplay[0] [image none]" }, Lines(app.Show(), "objCodeDisplay"));
		app.Run("click btnNum2", "click btnNum3", "click btnNum4");
		// 1, 2, 3, 4 matches the stored code, so the lock closes.
		Assert.DoesNotContain("Screen Locked", app.Show());
		// Locked at launch only: coming back from the background shows no lock.
		app.Run("pause", "resume");
		Assert.DoesNotContain("Screen Locked", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void TheLockOnResumeShowsAfterAPause()
	{
		using var app = new App();
		// Segment 2 is the lock on resume. Unlike the launch lock, it shows nothing until the app
		// is paused.
		app.Run(Settings, "click btnScreenLock", "click ScreenLockSettingController.segScreenLock.btnSegItems[2]", "click btnBack");
		Assert.Contains("textScreenLock \"Resume\"", app.Show());
		Assert.DoesNotContain("Screen Locked", app.Show());
		app.Run("pause", "resume");
		Assert.Contains("label \"Screen Locked\"", app.Show());
		// The passcode was never changed, so the default 0000 opens it.
		app.Run("click btnNum0", "click btnNum0", "click btnNum0", "click btnNum0");
		Assert.DoesNotContain("Screen Locked", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void GridDisplaySettingsShowOrHidePartsOfTheGridView()
	{
		using var app = new App();
		AddItem("Milk", 2, unit: "l", baseDate: 20260305);
		app.Boot();
		// Argument 1 switches the list to the grid view, and 0 switches back to the list view.
		app.Run("call InventoryListController.OnClickSwitchListThumb 1");
		string grid = app.Show();
		Assert.Contains("textName \"Milk\"", grid);
		// The grid view shows only month and day in its date, with no year.
		Assert.Contains("textBaseDate \"3/5\"", grid);
		app.Run(Settings, "click btnDispSettingGrid");
		string rows = app.Show();
		// The grid display page has nine rows, each showing its name in textItemName.
		Assert.Equal(9, Lines(rows, "textItemName").Length);
		Assert.Contains("textItemName \"Item Name\"\n  objCheckMark", rows);
		// Clicking CheckItemRow[4] and [6] clears the check marks on "Item Name" and "Date".
		app.Run("click CheckItemRow[4]", "click CheckItemRow[6]");
		rows = app.Show();
		Assert.DoesNotContain("textItemName \"Item Name\"\n  objCheckMark", rows);
		Assert.DoesNotContain("textItemName \"Date\"\n  objCheckMark", rows);
		app.Run("click btnBack", List);
		grid = app.Show();
		Assert.DoesNotContain("textName \"Milk\"", grid);
		Assert.DoesNotContain("textBaseDate", grid);
		// The unit is not among the hidden parts, so it still shows in the grid.
		Assert.Contains("textUnit \"l\"", grid);
		Assert.Equal(2, SceneManager.sceneCount);
		app.Boot();
		// The hidden parts stay hidden after a restart.
		Assert.DoesNotContain("textName \"Milk\"", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void TranslationChangesTheScreensTextsAndCancelDiscards()
	{
		using var app = new App();
		// Translation rows follow the order of GetListLocalString, so a key's index in that list
		// is the index of its TranslationRow.
		var keys = DataManager.Instance.GetListLocalString().Select(kv => kv.Key).ToList();
		string none = "TranslationRow[" + keys.IndexOf("None") + "].inputValue", root = "TranslationRow[" + keys.IndexOf("Root Group Name") + "].inputValue";
		app.Run(Settings, "click btnTranslation");
		Assert.Equal(keys.Count, Lines(app.Show(), "textKey").Length);
		// btnSetInitValue puts the initial text back into the row, dropping the "Off" just typed.
		app.Run("type " + none + " \"Off\"", "click btnSetInitValue");
		Assert.Contains("textKey \"None\"\ninputValue [input \"None\"]", app.Show());
		// Done saves the texts, and going through the list back to settings rebuilds that screen
		// in the new texts.
		app.Run("type " + none + " \"Off\"", "type " + root + " \"Top folder\"", "click btnDone", List, Settings);
		string settings = app.Show();
		// The screen lock value "None" is now shown through its translation, "Off".
		Assert.Contains("textScreenLock \"Off\"", settings);
		Assert.Contains("Root Group Name \"Top folder\"", settings);
		// Cancel discards the "Never" typed for "None", so "Off" is kept.
		app.Run("click btnTranslation", "type " + none + " \"Never\"", "click btnCancel", List, Settings);
		Assert.Contains("textScreenLock \"Off\"", app.Show());
		Assert.Equal(2, SceneManager.sceneCount);
		app.NoErrors();
	}

	[Theory]
	[InlineData("btnLinkNorvaVo", "app-maker.example/work/en.html")]
	[InlineData("btnLinkPaidVersion", "details?id=com.example.inventory")]
	[InlineData("btnLinkFreeVersion", "idFREE_APP_ID_EN?mt=8")]
	public void TheLinksOpenTheirUrls(string button, string url)
	{
		using var app = new App();
		// Only the end of the URL is fixed, after \S*; Regex.Escape makes its dots and "?" match
		// literally.
		Assert.Matches(@"\[browser\] open \S*" + Regex.Escape(url), app.Run(Settings, "click " + button));
	}

	[Fact]
	public void GoingToTheBackgroundSetsTheBadgeAndSchedulesReminders()
	{
		using var app = new App();
		// Milk's attention date is already past, while Eggs reaches its date in three days.
		AddItem("Milk", 1, adv: Ymd(-1));
		AddItem("Eggs", 1, adv: Ymd(3));
		app.Boot();
		app.Run(Settings, "click SettingController.btnOnOffBadge", "click SettingController.btnOnOffNotification");
		string output = app.Run("pause");
		// The badge counts items already past their date, and right now that is only Milk.
		Assert.Contains("[notifications] badge 1", output);
		// The reminder falls on Eggs' date at the default 12:00, and its badge is 2, the number of
		// past items by then.
		Assert.Contains("[notifications] scheduled " + DateTime.Now.AddDays(3).ToString("yyyy-MM-dd") + " 12:00 \"Check My Inventory\" badge 2", output);
		app.NoErrors();
	}

	// ---------------- the rules the jobs rest on ----------------

	[Theory]
	[InlineData(0, "/", true, false, "2026/3/5")]
	[InlineData(0, "/", false, false, "2026/03/05")]
	[InlineData(1, "-", true, false, "3-5-2026")]
	[InlineData(2, ".", false, false, "05.03.2026")]
	[InlineData(1, "-", false, true, "03-05")]
	[InlineData(2, ".", true, true, "5.3")]
	public void TheListDatesFollowTheOrderDelimiterAndZeroSuppression(int order, string delimiter, bool suppress, bool grid, string shown)
	{
		using var app = new App();
		AddItem("Milk", 2, baseDate: 20260305);
		app.Boot();
		// The segment picks the date order, where 0 is year first, 1 is month first and 2 is day
		// first. The typed delimiter goes between the parts.
		app.Run(Settings, "click SettingController.segDateOrder.btnSegItems[" + order + "]", "type SettingController.inputDateDelim \"" + delimiter + "\"");
		// Zero suppression is on by default, so it is clicked only when the zeros should show. For
		// example, order 2 with "." and no suppression gives "05.03.2026".
		if (!suppress) app.Run("click SettingController.btnOnOffZeroSuppress");
		// The grid view drops the year, which leaves only month and day in the order chosen.
		app.Run(List, "call InventoryListController.OnClickSwitchListThumb " + (grid ? 1 : 0));
		Assert.Contains("textBaseDate \"" + shown + "\"", app.Show());
		app.NoErrors();
	}

	[Theory]
	[InlineData(0, new[] { "", "A", "B" })]
	[InlineData(1, new[] { "A", "B", "" })]
	public void NewItemsGoFirstOrLast(int segment, string[] names)
	{
		using var app = new App();
		// The orders 1 and 2 keep A above B before the new item is added.
		AddItem("A", 1, order: 1);
		AddItem("B", 1, order: 2);
		app.Boot();
		// Segment 0 ("First") puts the new, unnamed item on top, and segment 1 puts it at the
		// bottom.
		app.Run(Settings, "click SettingController.segNewItem.btnSegItems[" + segment + "]", List,
			"call InventoryListController.OnClickAddItem", "call InputItemController.OnClickDone");
		Assert.Equal(names.Select(n => "textName \"" + n + "\""), Lines(app.Show(), "textName"));
	}

	[Fact]
	public void NewItemsStartWithTheDefaultRange()
	{
		using var app = new App();
		// Segment 2 of the default range makes new items start with "less" as both their attention
		// and warning modes.
		app.Run(Settings, "click SettingController.segDefaultRange.btnSegItems[2]", List, "call InventoryListController.OnClickAddItem");
		string screen = app.Show();
		Assert.Contains("textAdvMode \"less\"", screen);
		Assert.Contains("textWarnMode \"less\"", screen);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DeletingAGroupWithItemsAsksFirstOnlyWithTheConfirmSwitchOn(bool confirm)
	{
		using var app = new App();
		// iItemType 1 makes the row a group, and the id InsertItem returns becomes Milk's parent.
		int group = DataManager.Instance.InsertItem(new ItemModel { sItemName = "Fridge", iItemType = 1, sNumerative = "", sDateLabel = "" });
		AddItem("Milk", 1, parent: group);
		app.Boot();
		// The confirm switch is on by default, so only the no-confirm case turns it off.
		if (!confirm) app.Run(Settings, "click SettingController.btnOnOffConfirmDelete", List);
		// These calls enter edit mode, mark the first row (the group) and delete it.
		app.Run("call InventoryListController.OnClickEdit", "call InventoryItemRow[0].OnClickDelMark", "call InventoryItemRow[0].OnClickDelete");
		string screen = app.Show();
		// With confirm on, the warning shows and the group stays until it is answered. With
		// confirm off, the group goes at once.
		Assert.Equal(confirm, screen.Contains("textMessage \"All items in this group are deleted.\""));
		Assert.Equal(confirm, screen.Contains("textName \"Fridge\""));
		app.NoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CopyDateFillsTheAttentionAndWarningDates(bool copy)
	{
		using var app = new App();
		// Copy date is off by default.
		if (copy) app.Run(Settings, "click SettingController.btnOnOffCopyDate", List);
		// Opening the date area and tapping the base date button sets the base date to today.
		app.Run("call InventoryListController.OnClickAddItem", "call InputItemController.OnClickDateArea", "call InputItemController.OnClickBaseDateButton");
		// The default date order and delimiter give a month/day/year string with no leading zeros.
		string today = DateTime.Now.ToString("M/d/yyyy");
		string screen = app.Show();
		Assert.Contains("textDateBaseDate \"" + today + "\"", screen);
		Assert.Equal(copy, screen.Contains("textDateAdvDate \"" + today + "\""));
		Assert.Equal(copy, screen.Contains("textDateWarnDate \"" + today + "\""));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ClearDateEmptiesTheDatesWhenTheCountReachesZero(bool clear)
	{
		using var app = new App();
		// All three dates lie in the future, so whatever is shown as empty has been cleared, not
		// merely never set.
		AddItem("Eggs", 1, baseDate: Ymd(9), adv: Ymd(5), warn: Ymd(7));
		app.Boot();
		// Clear date is off by default.
		if (clear) app.Run(Settings, "click SettingController.btnOnOffClearDate", List);
		// Opening the item and pressing minus once takes its count from 1 to 0.
		app.Run("call InventoryItemRow[0].OnClick", "call InputItemController.OnClickCurrentMinus");
		string screen = app.Show();
		Assert.Contains("textCurrentValue \"0\"", screen);
		// An empty date is shown as "---".
		Assert.Equal(clear, screen.Contains("textAdvDate \"---\""));
		Assert.Equal(clear, screen.Contains("textWarnDate \"---\""));
	}

	[Theory]
	[InlineData("btnOnOffGridlineInList", 0)]
	[InlineData("btnOnOffGridlineInGrid", 1)]
	public void TheGridLineSwitchesShowTheLinesOfTheirView(string line, int view)
	{
		using var app = new App();
		AddItem("Milk", 1);
		app.Boot();
		app.Run("call InventoryListController.OnClickSwitchListThumb " + view);
		// Gridlines are off by default in both views.
		Assert.DoesNotContain("objGridline", app.Show());
		app.Run(Settings, "click SettingController." + line, List);
		Assert.Contains("objGridline [image none]", app.Show());
		app.NoErrors();
	}

	[Theory]
	[InlineData("1234", "4321", false)]
	[InlineData("42", "0042", true)]
	public void TheLockOpensOnlyForTheStoredCode(string passcode, string typed, bool opens)
	{
		using var app = new App();
		// A passcode of "42" is stored as "0042", so typing 0042 opens the lock, while 4321 does
		// not match 1234.
		LockAtLaunch(app, passcode);
		app.Boot();
		app.Run(typed.Select(c => "click btnNum" + c).ToArray());
		string screen = app.Show();
		Assert.Equal(!opens, screen.Contains("Screen Locked"));
		Assert.Equal(!opens, screen.Contains("objErrorPassCode \"Wrong Passcode\""));
		// After four digits the code display is cleared, whether or not the lock opened.
		Assert.Empty(Lines(screen, "objCodeDisplay"));
		if (!opens)
		{
			// The next digit typed after a wrong code removes the error text.
			app.Run("click btnNum5");
			Assert.DoesNotContain("objErrorPassCode", app.Show());
		}
		app.NoErrors();
	}

	// The badge alone sets the badge and schedules nothing; the reminders alone schedule (on the day
	// in days from today) without a badge number; neither clears the badge.
	[Theory]
	[InlineData(true, false, "1", null)]
	[InlineData(false, true, null, 3)]
	[InlineData(false, false, "cleared", null)]
	public void TheBadgeAndRemindersFollowTheirSwitches(bool badge, bool reminders, string badgeShown, int? scheduled)
	{
		using var app = new App();
		// Milk is already past its attention date, and Eggs reaches its date in three days.
		AddItem("Milk", 1, adv: Ymd(-1));
		AddItem("Eggs", 1, adv: Ymd(3));
		app.Boot();
		app.Run(Settings);
		if (badge) app.Run("click SettingController.btnOnOffBadge");
		if (reminders) app.Run("click SettingController.btnOnOffNotification");
		string output = app.Run("pause");
		// With only the badge switch on, the badge shows 1. With neither switch on, the badge is
		// cleared. With only reminders on, no badge line is written.
		Assert.Equal(badgeShown == null ? new string[0] : new[] { "[notifications] badge " + badgeShown }, Lines(output, "[notifications] badge"));
		// With only reminders on, the scheduled line has no trailing badge number.
		string expected = scheduled == null ? "" : "[notifications] scheduled " + DateTime.Now.AddDays(scheduled.Value).ToString("yyyy-MM-dd") + " 12:00 \"Check My Inventory\"";
		Assert.Equal(expected, string.Join("\n", Lines(output, "[notifications] scheduled")));
		app.NoErrors();
	}

	[Fact]
	public void BadgeAndRemindersNeedThePermission()
	{
		using var app = new App();
		AddItem("Milk", 1, adv: Ymd(-1));
		AddItem("Eggs", 1, adv: Ymd(3));
		app.Run(Settings, "click SettingController.btnOnOffBadge", "click SettingController.btnOnOffNotification");
		// The user then withdraws the permission in the phone's settings (the notifications stand-in
		// keeps what was allowed in this file).
		System.IO.File.Delete(System.IO.Path.Combine(app.Dir, "notification-permission"));
		// After the permission is gone, pausing writes no notification output at all.
		app.Boot();
		Assert.DoesNotContain("[notifications]", app.Run("pause"));
	}

	[Theory]
	// Days from today: an attention date, or attention/warning. A reminder (day:count) is scheduled
	// where the count of items past their dates rises, at most six.
	[InlineData("-1 2 2 5", "2:3 5:4")]
	[InlineData("3/6", "3:1")]
	[InlineData("-2/-1 4/8 8", "4:2 8:3")]
	[InlineData("1 2 3 4 5 6 7 8", "1:1 2:2 3:3 4:4 5:5 6:6")]
	public void RemindersAreScheduledWhereTheCountRisesAtMostSix(string items, string reminders)
	{
		using var app = new App();
		foreach (string item in items.Split(' '))
		{
			// Each item reads "attention" or "attention/warning" in days from today, and a warning
			// of 0 means there is none.
			int[] days = item.Split('/').Select(int.Parse).ToArray();
			// As traced for "-1 2 2 5": one item is past now, two more reach their date on day 2,
			// making 3, and day 5 makes 4. Day -1 is already counted, so nothing is scheduled for
			// it. In the eight-item case, reminders stop after six.
			AddItem("x", 1, adv: Ymd(days[0]), warn: days.Length > 1 ? Ymd(days[1]) : 0);
		}
		app.Boot();
		app.Run(Settings, "click SettingController.btnOnOffBadge", "click SettingController.btnOnOffNotification");
		string[] expected = reminders.Split(' ').Select(r => r.Split(':')).Select(r =>
			"[notifications] scheduled " + DateTime.Now.AddDays(int.Parse(r[0])).ToString("yyyy-MM-dd") + " 12:00 \"Check My Inventory\" badge " + r[1]).ToArray();
		// The expected lines come in date order and must match every scheduled line, with no
		// extras.
		Assert.Equal(expected, Lines(app.Run("pause"), "[notifications] scheduled"));
		app.NoErrors();
	}
}
