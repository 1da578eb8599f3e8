// The list tab and the item screen, typed into the player as a user taps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test builds its own App, which gives it a fresh temp data folder and resets the app's
/// statics. The harness assembly turns off test parallelization, so the console capture and the
/// LANG variable are never shared between tests.
/// </summary>
public class ListTests
{
	/// <summary>
	/// Player commands name the object to tap. These four are the list's add buttons, the entry
	/// screen's done button and the item screen's back button.
	/// </summary>
	const string Add = "click btnItemAdd", AddFolder = "click btnGroupAdd", Done = "click objBtnDone", Back = "click rectBackButton";

	static string Name(string name) => "type inputItemName \"" + name + "\"";

	/// <summary>Adds an item or folder (at the current folder) with a name.</summary>
	static void New(App app, string name, bool folder = false) => app.Run(folder ? AddFolder : Add, Name(name), Done);

	/// <summary>The key taps of the number dialog for a value like "2.5".</summary>
	static string[] Keys(string value) =>
		value.Select(c => c == '.' ? "click btnDot" : "click btnNumber" + c).ToArray();

	/// <summary>The first row's column v of a query.</summary>
	static object Scalar(string sql) => new SqliteDatabase(DataManager.DBName, false).ExecuteQuery(sql, null).Rows[0]["v"];
	/// <summary>
	/// Opens the app's database file by name for each statement, behind the app's back. Parameter
	/// keys carry the ":p_" prefix that the SQL text uses.
	/// </summary>
	static void Sql(string sql, Dictionary<string, object> p) => new SqliteDatabase(DataManager.DBName, false).ExecuteNonQuery(sql, p);

	/// <summary>A T_ITEMS row (type 0 item, 1 folder) written behind the app's back, and its sub-info rows.</summary>
	static void Item(int parent, int type, string name, bool subInfo = false)
	{
		var p = new Dictionary<string, object> { [":p_parent"] = parent, [":p_type"] = type, [":p_name"] = name };
		// NumberOfPieces and IncrDecr are kept in hundredths, so 100 is a count of 1 with a step
		// of 1. The revert test reads this back as "1" on screen and "Milk|100" in the table.
		Sql("INSERT INTO T_ITEMS (ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate, RegistDate, RegistTime, ModifyDate, ModifyTime) "
			+ "VALUES (:p_parent, 0, :p_type, :p_name, 0, 100, 0, 0, 0, 0, '', 100, '', 0, 0, 0, 0, 0, 0, 0)", p);
		// Without subInfo, only the T_ITEMS row is written.
		if (!subInfo) return;
		// The highest ItemID is the row just inserted, so each sub-info row below points at it.
		const string id = "(SELECT MAX(ItemID) FROM T_ITEMS)";
		// The history note, the price store and the memo name all reuse the item's name, so each
		// table has one recognisable row.
		Sql("INSERT INTO T_HISTORIES (ItemID, HistOrder, HistDate, HistTime, HistNote, HistIncDec, HistNofPcs, dtimeNote) VALUES (" + id + ", 0, 0, 0, :p_name, '', '', 0)", p);
		Sql("INSERT INTO T_PRICES (ItemID, PriceOrder, PriceDate, PriceTime, PriceStore, PriceValue, dtimeStore) VALUES (" + id + ", 0, 0, 0, :p_name, '', 0)", p);
		Sql("INSERT INTO T_MEMOS (ItemID, MemoOrder, MemoItemName, MemoValue, dtimeItemName, dtimeValue) VALUES (" + id + ", 0, :p_name, '', 0, 0)", p);
	}

	/// <summary>The lines of a row (the object named by the item id and its children) on the screen.</summary>
	static string Row(string screen, int id)
	{
		// With Multiline, ^ matches at any line start. The row header is the id followed by "
		// [button]", and its children are the two-space-indented lines after it. For "1 [button]\n
		// textName \"Kitchen\"\n", group 1 is the indented line. Id 1 cannot match "10 [button]"
		// because a space must follow the id.
		var m = Regex.Match(screen, "^" + id + " \\[button\\]\n((?:  .*\n)*)", RegexOptions.Multiline);
		Assert.True(m.Success, "no row " + id + " in\n" + screen);
		return m.Groups[1].Value;
	}

	[Fact]
	public void AFolderIsAddedByNameAndACancelledOneLeavesNothing()
	{
		using var app = new App();
		New(app, "Kitchen", folder: true);
		string screen = app.Show();
		Assert.Contains("textName \"Kitchen\"", Row(screen, 1));
		Assert.Contains("textCurGroups \"1\"", screen);
		app.Run(AddFolder, Name("Garage"), "click objBtnCancel");
		Assert.DoesNotContain("Garage", app.Show());
		// ItemID 0 is left out of the count, so only rows made through the app are counted. The
		// cancelled Garage left none, and the count stays at 1.
		Assert.Equal(1, Scalar("SELECT COUNT(*) AS v FROM T_ITEMS WHERE ItemID > 0"));
		app.NoErrors();
	}

	[Fact]
	public void AnItemGetsItsCountUnitStepThresholdsAndDatesAndItsRowShowsThemColoured()
	{
		using var app = new App();
		// The calendar is stepped back one month with btnPrevMonth. Its day buttons are named
		// yyyyMMdd, so pastDay is the fifth of last month.
		DateTime past = DateTime.Today.AddMonths(-1), fifth = new DateTime(past.Year, past.Month, 5);
		string pastDay = fifth.ToString("yyyyMMdd");
		app.Run(Add, Name("Milk"), "click btnCurrentValue");
		app.Run(Keys("2.5"));
		app.Run("click segSuffix", "type inputSuffix \"L\"", "click segStep");
		app.Run(Keys("0.5"));
		app.Run("click btnNumberOK", "click btnAttentionValue");
		app.Run(Keys("3"));
		app.Run("click btnNumberOK", "click btnWarningValue");
		app.Run(Keys("1"));
		app.Run("click btnNumberOK");
		app.Run("click btnDateArea", "click btnOnOffBaseDate", "click btnPrevMonth",
			"click " + pastDay, "click btnOnOffWarnDate", "type inputDateCapt \"Best before\"", "click btnDateEntryOK");
		// The dates as the first start shows them (month/day/year, no leading zeros).
		string date = fifth.ToString("M/d/yyyy", CultureInfo.InvariantCulture), today = DateTime.Today.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
		string item = app.Show();
		Assert.Contains("textCurrentValue \"2.5\"", item);
		// The attention threshold is typed as "3" and shown with one decimal.
		Assert.Contains("textAdvValue \"3.0\"", item);
		Assert.Contains("textBaseDate \"" + date + "\"", item);
		Assert.Contains("textWarnDate \"" + today + "\"", item);
		app.Run(Done);
		string row = Row(app.Show(), 1);
		// 2.5 is 3 or less (attention), not 1 or less (warning); the warning date is today.
		Assert.Contains("textNumOfItem \"2.5\" #FF9900", row);
		Assert.Contains("textUnit \"L\"", row);
		Assert.Contains("textDateCapt \"Best before\"", row);
		// The red tint sits on the base date line, because the warning date has been reached.
		Assert.Contains("textBaseDate \"" + date + "\" #FF0000", row);
		// The step of 0.5 is stored in hundredths: 0.5 × 100 = 50.
		Assert.Equal(50, Scalar("SELECT IncrDecr AS v FROM T_ITEMS WHERE ItemID = 1"));
		// An empty name is saved as it is.
		app.Run(Add, Done);
		// The second item, with no name, gets row id 2.
		Assert.Contains("textName \"\"", Row(app.Show(), 2));
		app.NoErrors();
	}

	[Fact]
	public void AFolderOpensFromItsRowAndBackReturnsWithTheCountsOfWhatIsInside()
	{
		using var app = new App();
		New(app, "Kitchen", folder: true);
		// Tapping a folder's row opens it as the current folder.
		app.Run("click 1");
		Assert.Contains("textCurGpName \"Kitchen\"", app.Show());
		New(app, "Milk");
		New(app, "Shelf", folder: true);
		string inside = app.Show();
		// Milk gets id 2 inside the folder, so ids are counted across all folders, not per folder.
		Assert.Contains("textName \"Milk\"", Row(inside, 2));
		Assert.Contains("textCurGroups \"1\"", inside);
		Assert.Contains("textCurGpItems \"1\"", inside);
		// A count of 0 is at or under both thresholds of 0: a warning.
		Assert.Contains("textCurGpWarns \"1\"", inside);
		Assert.Contains("textBackFolderName \"My Inventory\"", inside);
		app.Run("click btnBack");
		string top = app.Show();
		Assert.Contains("textCurGpName \"My Inventory\"", top);
		Assert.Contains("textCurGpItems \"0\"", top);
		// The folder's row at the top level shows how many items and warnings it holds.
		Assert.Contains("textItemCnt \"1\"", Row(top, 1));
		Assert.Contains("textWarnCnt \"1\"", Row(top, 1));
		Assert.DoesNotContain("Milk", top);
		app.NoErrors();
	}

	[Fact]
	public void AnOpenedItemStepsByItsStepIntoOneHistoryRowAndShowsItsIcon()
	{
		using var app = new App();
		New(app, "Milk");
		app.Run("click 1");
		// Revert stays disabled until something on the item changes.
		Assert.Contains("btnRevert [button off]", app.Show());
		app.Run("click btnCurrentPlus", "click btnCurrentPlus", "click btnCurrentMinus",
			"click btnCurrentPlus");
		string screen = app.Show();
		Assert.Contains("textCurrentValue \"2\"", screen);
		Assert.Contains("btnRevert [button]", screen);
		Assert.Equal(1, Scalar("SELECT COUNT(*) AS v FROM T_HISTORIES"));
		// HistIncDec holds the net change, 2, as text.
		Assert.Equal("2", Scalar("SELECT HistIncDec AS v FROM T_HISTORIES"));
		app.Run("click btnIcon");
		// Once the icon is tapped, the screen shows two imgIcon images.
		Assert.Equal(2, Regex.Matches(app.Show(), "imgIcon \\[image").Count);
		// The icon popup is closed by calling its close method directly, and then the item screen
		// is left.
		app.Run("call IconViewPopup.OnClickClose", Back);
		Assert.Contains("textNumOfItem \"2\"", Row(app.Show(), 1));
		app.NoErrors();
	}

	[Fact]
	public void EditModeRenamesAndMovesAnItemOnDoneAndRestoresItOnCancel()
	{
		using var app = new App();
		New(app, "Kitchen", folder: true);
		New(app, "Milk");
		app.Run("click btnEdit", "click 2", Name("Soy milk"), "click btnChangeGroup");
		string tree = app.Show();
		Assert.Contains("textHeaderTitle \"Edit Item\"", tree);
		Assert.Contains("textGroupName \"Kitchen\"", Row(tree, 1));
		app.Run("click 1");
		Assert.Contains("textChangeToGroupName \"Kitchen\"", app.Show());
		app.Run("click objBtnCancel");
		Assert.Contains("textName \"Milk\"", Row(app.Show(), 2));
		app.Run("click 2", Name("Soy milk"), "click btnChangeGroup", "click 1", Done);
		string top = app.Show();
		Assert.DoesNotContain("milk", top);
		Assert.Contains("textItemCnt \"1\"", Row(top, 1));
		Assert.Equal("Soy milk", Scalar("SELECT ItemName AS v FROM T_ITEMS WHERE ItemID = 2 AND ParentItemID = 1"));
		app.NoErrors();
	}

	[Fact]
	public void HistoryPriceAndMemoEntriesAreAddedEditedDeletedAndReordered()
	{
		using var app = new App();
		New(app, "Milk");
		// CarouselToggler[1] is the second carousel. It is snapped to 30, which the history row
		// shows after the colon in its time.
		app.Run("click 1", "click btnSubInfoAdd", "click btnHistIncrDecrPlus",
			"click btnHistCurrentPlus", "type inputNotes \"bought\"", "click imgBtnTime",
			"call CarouselToggler[1].SnapTo 30", "click btnHistOK");
		string hist = Row(app.Show(), 1);
		Assert.Contains("textNote \"bought\"", hist);
		Assert.Matches("textTime \"\\d+:30\"", hist);
		Assert.Contains("textIncrDecr \"1\"", hist);
		app.Run("click segPrice");
		// The three prices get PriceIDs 1, 2 and 3 in this order: Corner, Market, Mall.
		foreach (var (shop, price) in new[] { ("Corner", "120"), ("Market", "99"), ("Mall", "150") })
			app.Run("click btnSubInfoAdd", "type inputStore \"" + shop + "\"", "type inputValue \"" + price + "\"",
				"click btnPriceOK");
		// Cancel leaves Mall's price at 150.
		app.Run("click btnSubInfoEdit", "click 3", "type inputValue \"1\"", "click btnPriceCancel");
		Assert.Contains("textValue \"150\"", Row(app.Show(), 3));
		// Market is changed to 98 and Corner, at row index 0, is deleted. Then the grip of row
		// index 1 is pressed, held 0.3 s and dragged up by 40, so Mall moves above Market.
		app.Run("click 2", "type inputValue \"98\"", "click btnPriceOK",
			"click PriceItemRow[0].btnDelMark", "click PriceItemRow[0].btnDelete",
			"call GripEventRecver[1].OnPointerDown @0,0", "wait 0.3", "call InputItemController.OnBeginDragInScrollView",
			"call InputItemController.OnDragInScrollView @0,40", "call InputItemController.OnEndDragInScrollView");
		// PriceValue is stored as text, so 98 is turned into the string "98".
		Assert.Equal(98 + "", Scalar("SELECT PriceValue AS v FROM T_PRICES WHERE PriceID = 2"));
		// The deleted price is still in the table until edit mode is finished.
		Assert.Equal(3, Scalar("SELECT COUNT(*) AS v FROM T_PRICES"));
		app.Run("click btnSubInfoEditDone");
		// After Done, Corner is gone and the drag is saved, so Mall comes before Market in
		// PriceOrder.
		Assert.Equal("Mall,Market", Scalar("SELECT group_concat(PriceStore) AS v FROM (SELECT PriceStore FROM T_PRICES ORDER BY PriceOrder)"));
		app.Run("click segMemo", "click btnSubInfoAdd", "type MemoEntryPopup.inputItemName \"Brand\"",
			"type MemoEntryPopup.inputValue \"Acme\"", "click btnMemoOK");
		Assert.Contains("textValue \"Acme\"", Row(app.Show(), 1));
		app.NoErrors();
	}

	[Fact]
	public void ShowAllAppearsInEditModeOnceThereAreMoreThanThirtyEntries()
	{
		using var app = new App();
		New(app, "Milk");
		// Writes 31 history rows directly, with HistOrder 1 to 31 and notes n1 to n31.
		for (int i = 1; i <= 31; i++)
			Sql("INSERT INTO T_HISTORIES (ItemID, HistOrder, HistDate, HistTime, HistNote, HistIncDec, HistNofPcs, dtimeNote) VALUES (1, :p_order, 0, 0, :p_note, '', '', 0)",
				new Dictionary<string, object> { [":p_order"] = i, [":p_note"] = "n" + i });
		app.Run("click 1", "click btnSubInfoEdit");
		string limited = app.Show();
		Assert.Equal(30, Regex.Matches(limited, "textNote").Count);
		// Of the 31 rows, the one with HistOrder 1 is left out of the 30 shown.
		Assert.DoesNotContain("\"n1\"", limited);
		app.Run("click objShowAll");
		string all = app.Show();
		Assert.Equal(31, Regex.Matches(all, "textNote").Count);
		// The show-all button goes away once every row is shown.
		Assert.DoesNotContain("objShowAll", all);
		app.NoErrors();
	}

	/// <summary>
	/// Pick taps the first entry of an input-history list that has been opened.
	/// </summary>
	const string Plus = "click btnSubInfoAdd", Pick = "click prefabTextItem";

	[Theory]
	[InlineData(new string[0], new[] { Add, "click btnHistItemName", Pick }, "textItemName \"Milk\"")]
	[InlineData(new[] { "click 1", "click btnDateArea", "type inputDateCapt \"Opened\"", "click btnDateEntryOK", Back },
		new[] { Add, "click btnDateArea", "click btnHistDateLabel", Pick }, "inputDateCapt [input \"Opened\"]")]
	[InlineData(new[] { "click 1", "click btnCurrentValue", "click segSuffix", "type inputSuffix \"pcs\"", "click btnNumberOK", Back },
		new[] { Add, "click btnCurrentValue", "click segSuffix", "click btnSuffixHist", Pick }, "inputSuffix [input \"pcs\"]")]
	[InlineData(new[] { "click 1", Plus, "type inputNotes \"bought\"", "click btnHistOK" },
		new[] { Plus, "click btnNotesHist", Pick }, "inputNotes [input \"bought\"]")]
	[InlineData(new[] { "click 1", "click segPrice", Plus, "type inputStore \"Market\"", "click btnPriceOK" },
		new[] { Plus, "click btnStoreHist", Pick }, "inputStore [input \"Market\"]")]
	[InlineData(new[] { "click 1", "click segMemo", Plus, "type MemoEntryPopup.inputItemName \"Brand\"", "type MemoEntryPopup.inputValue \"Acme\"", "click btnMemoOK" },
		new[] { Plus, "click btnItemNameHist", Pick }, "inputItemName [input \"Brand\"]")]
	[InlineData(new[] { "click 1", "click segMemo", Plus, "type MemoEntryPopup.inputItemName \"Brand\"", "type MemoEntryPopup.inputValue \"Acme\"", "click btnMemoOK" },
		new[] { Plus, "click btnValueHist", Pick }, "inputValue [input \"Acme\"]")]
	public void WhatWasTypedBeforeIsPickedAgainFromItsInputHistory(string[] enter, string[] pick, string seen)
	{
		using var app = new App();
		New(app, "Milk");
		app.Run(enter);
		// Every step but the last opens a new entry and its history list, and the earlier value
		// must not be there yet. The last step, Pick, brings it into the field.
		app.Run(pick.Take(pick.Length - 1).ToArray());
		Assert.DoesNotContain(seen, app.Show());
		app.Run(pick.Last());
		Assert.Contains(seen, app.Show());
		app.NoErrors();
	}

	[Fact]
	public void ListEditModeDeletesAnEmptyFolderAtOnceAndReordersRowsAndTheNextStartKeepsThat()
	{
		using var app = new App();
		New(app, "Kitchen", folder: true);
		New(app, "Rice");
		New(app, "Eggs");
		New(app, "Tea");
		// An empty folder asks nothing (a folder with rows asks first: below).
		app.Run("click btnEdit", "click InventoryItemRow[0].btnDelMark", "click InventoryItemRow[0].btnDelete");
		Assert.DoesNotContain("textMessage", app.Show());
		// After Kitchen, the rows are Rice, Eggs and Tea. The grip at index 1 (Eggs) is held and
		// dragged up by 40, so Eggs moves above Rice.
		app.Run("call GripEventRecver[1].OnPointerDown @0,0", "wait 0.3",
			"call InventoryListController.OnBeginDragInScrollView", "call InventoryListController.OnDragInScrollView @0,40",
			"call InventoryListController.OnEndDragInScrollView");
		// All four rows are still in the table, because the delete is only written when edit mode
		// ends.
		Assert.Equal(4, Scalar("SELECT COUNT(*) AS v FROM T_ITEMS WHERE ItemID > 0"));
		app.Run("click btnEditDone");
		// A second edit in the same view: Tea is deleted.
		app.Run("click btnEdit", "click InventoryItemRow[2].btnDelMark", "click InventoryItemRow[2].btnDelete",
			"click btnEditDone");
		// Boots again on the same folder, so what is shown is only what was saved.
		app.Boot();
		string screen = app.Show();
		Assert.DoesNotContain("Kitchen", screen);
		Assert.DoesNotContain("Tea", screen);
		Assert.True(screen.IndexOf("\"Eggs\"") < screen.IndexOf("\"Rice\""), screen);
		Assert.Equal(2, Scalar("SELECT COUNT(*) AS v FROM T_ITEMS WHERE ItemID > 0"));
		app.NoErrors();
	}

	[Fact]
	public void SortAndListOrGridAreRememberedAndScrollTopGoesUp()
	{
		using var app = new App();
		foreach (string name in new[] { "Rice", "Eggs", "Tea" }) New(app, name);
		// Each sort tap moves to the next order: first by name ascending, then by name descending,
		// then back to the order the items were added in.
		const string Sort = "click InventoryListController.chgbtnSort.btnBase";
		Func<string, string> order = screen => string.Join(",", Regex.Matches(screen, "textName \"(\\w+)\"").Select(m => m.Groups[1].Value));
		Assert.Equal("Rice,Eggs,Tea", order(app.Show()));
		app.Run(Sort);
		Assert.Equal("Eggs,Rice,Tea", order(app.Show()));
		// Editing is disabled while a sort is active.
		Assert.Contains("btnEdit [button off]", app.Show());
		app.Run(Sort, "click btnSwitchList");
		string grid = app.Show();
		Assert.Equal("Tea,Rice,Eggs", order(grid));
		// In grid mode, the button for switching to thumbnails is shown and the list switch is
		// hidden.
		Assert.Contains("btnSwithThumb [button]", grid);
		Assert.DoesNotContain("btnSwitchList", grid);
		// The header name acts as the scroll-to-top button.
		app.AssertScrollTopGoesUp<InventoryListController>("textCurGpName");
		app.Boot();
		// After a new start, both the sort and the grid mode are kept.
		Assert.Equal("Tea,Rice,Eggs", order(app.Show()));
		Assert.Contains("btnSwithThumb [button]", app.Show());
		app.Run(Sort);
		Assert.Equal("Rice,Eggs,Tea", order(app.Show()));
		// Returning to the order the items were added in saves sort index 0.
		Assert.Equal("0", Scalar("SELECT value AS v FROM T_SETTINGS WHERE key = 'KeyLastSortIndex'"));
		app.NoErrors();
	}

	[Fact]
	public void AtFiftyItemsAddShowsTheLimitDialogWhoseButtonsOpenTheStores()
	{
		using var app = new App();
		// 49 items are written directly at the top level, so the item added through the app is the
		// 50th.
		for (int i = 1; i < 50; i++)
			Item(0, 0, "i" + i);
		New(app, "Last");
		Assert.Contains("textName \"Last\"", app.Show());
		app.Run(Add);
		string screen = app.Show();
		Assert.Contains("btnClose [button]", screen);
		// The limit dialog appears instead of the item screen, which would have shown a header
		// title.
		Assert.DoesNotContain("textHeaderTitle", screen);
		Assert.Contains("[browser] open https://play.google.com/", app.Run("click btnAndroidStore"));
		Assert.Contains("[browser] open https://itunes.apple.com/", app.Run("click btnAppStore"));
		app.Run("click btnClose");
		Assert.DoesNotContain("btnClose", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void TheBannerAdShowsInItemViewModeOnlyAndGoesOnLeavingIt()
	{
		using var app = new App();
		// Run returns only what was printed during these commands, so each check looks at one
		// step.
		string adding = app.Run(Add, Name("Milk"));
		Assert.DoesNotContain("banner shown", adding);
		app.Run(Done);
		Assert.Contains("[ad] banner shown", app.Run("click 1"));
		Assert.Contains("[ad] banner hidden", app.Run(Back));
		// Opening an item in edit mode shows no banner.
		Assert.DoesNotContain("banner shown", app.Run("click btnEdit", "click 1"));
		app.NoErrors();
	}

	// Count 3 against an attention and a warning threshold, each with its mode (taps on more/fewer:
	// 0 "or less", 1 "or more", 2 "less"): the row's count colour and the header's counts.
	[Theory]
	[InlineData("3", 0, "3", 0, "0", "#FF9900")]
	[InlineData("3", 1, "3", 0, "0", "#FF9900")]
	[InlineData("3", 2, "3", 0, "0", "")]
	[InlineData("2", 2, "3", 0, "0", "#FF9900")]
	[InlineData("5", 0, "3", 1, "5", "#FF0000")]
	[InlineData("5", 0, "3", 2, "5", "")]
	public void TheRowAndHeaderFollowTheAttentionAndWarningModes(string count, int advTaps, string adv, int warnTaps, string warn, string tint)
	{
		// In the first four cases the warning threshold is 0 with "or less", so a count of 2 or 3
		// never triggers it. Count 3 against attention 3 is tinted under "or less" and "or more"
		// but not under "less". With count 2, "less than 3" holds. Count 5 against warning 5 is
		// red under "or more" and not under "less".
		using var app = new App();
		app.Run(Add, Name("Milk"), "click btnCurrentValue");
		app.Run(Keys(count));
		app.Run("click btnNumberOK", "click btnAttentionValue");
		app.Run(Keys(adv));
		for (int i = 0; i < advTaps; i++) app.Run("click btnMoreFewer");
		app.Run("click btnNumberOK", "click btnWarningValue");
		app.Run(Keys(warn));
		for (int i = 0; i < warnTaps; i++) app.Run("click btnMoreFewer");
		app.Run("click btnNumberOK", Done);
		string screen = app.Show();
		// The row line must end right after the count, or after the tint, so an empty tint means
		// no colour at all.
		Assert.Contains("textNumOfItem \"" + count + "\"" + (tint == "" ? "" : " " + tint) + "\n", Row(screen, 1));
		// The header counts one attention item exactly when the row is orange, and one warning
		// item exactly when it is red.
		Assert.Equal(tint == "#FF9900", screen.Contains("textCurGpAdvs \"1\""));
		Assert.Equal(tint == "#FF0000", screen.Contains("textCurGpWarns \"1\""));
		app.NoErrors();
	}

	[Theory]
	[InlineData(".", "2.5", "2.5", 250, "3.5")]
	[InlineData(",", "2.5", "2,5", 250, "3,5")]
	[InlineData(",", "0.05", "0,05", 5, "1,05")]
	public void CountsAreKeptAsHundredthsAndShownWithTheDecimalPointSetting(string point, string typed, string shown, int stored, string stepped)
	{
		using var app = new App();
		// Sets the decimal point in the settings tab, then goes back to the list.
		app.Run("click menuItemSetting", "type SettingController.inputDecimalPoint \"" + point + "\"", "click menuItemList");
		app.Run(Add, Name("Milk"), "click btnCurrentValue");
		app.Run(Keys(typed));
		Assert.Contains("textValue \"" + shown + "\"", app.Show());
		app.Run("click btnNumberOK", Done);
		Assert.Contains("textNumOfItem \"" + shown + "\"", Row(app.Show(), 1));
		// Counts are kept in hundredths: 2.5 becomes 250 and 0.05 becomes 5.
		Assert.Equal(stored, Scalar("SELECT NumberOfPieces AS v FROM T_ITEMS WHERE ItemID = 1"));
		app.Run("click 1", "click btnCurrentPlus");
		// A plus adds the default step of 1: 2,5 becomes 3,5 and 0,05 becomes 1,05.
		Assert.Contains("textCurrent \"" + stepped + "\"", app.Show());
		// The history count is stored as text, with the chosen separator.
		Assert.Equal(stepped, Scalar("SELECT HistNofPcs AS v FROM T_HISTORIES"));
		app.NoErrors();
	}

	[Fact]
	public void TheSignKeyKeepsTheDecimalsOnAPhoneWhoseOwnNumbersUseADecimalComma()
	{
		// Switches the process culture to a decimal comma and restores it in finally, even if an
		// assert fails.
		CultureInfo phone = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			using var app = new App();
			app.Run(Add, Name("Milk"), "click btnCurrentValue");
			app.Run(Keys("1.5"));
			// The sign key negates the value and keeps the decimals.
			app.Run("click btnPlusMinus");
			Assert.Contains("textValue \"-1.5\"", app.Show());
			// The second tap restores 1.5, and a plus step of 1 then gives 2.5.
			app.Run("click btnPlusMinus", "click btnNumberOK", Done, "click 1", "click btnCurrentPlus");
			Assert.Contains("textCurrent \"2.5\"", app.Show());
			Assert.Equal("2.5", Scalar("SELECT HistNofPcs AS v FROM T_HISTORIES"));
			app.NoErrors();
		}
		finally { CultureInfo.CurrentCulture = phone; }
	}

	[Fact]
	public void DeletingAFolderAfterItsConfirmTakesItsWholeSubtreeWithItsHistoryPricesAndMemos()
	{
		using var app = new App();
		// The ids follow the insert order. Kitchen is 1 and Milk is 2, both inside Kitchen. Shelf
		// is 3, also inside Kitchen, and Rice is 4 inside Shelf. Tea is 5 at the top level.
		Item(0, 1, "Kitchen");
		Item(1, 0, "Milk", subInfo: true);
		Item(1, 1, "Shelf");
		Item(3, 0, "Rice", subInfo: true);
		Item(0, 0, "Tea", subInfo: true);
		// The app is started after the rows are written, so it reads them.
		app.Boot();
		app.Run("click btnEdit", "click InventoryItemRow[0].btnDelMark", "click InventoryItemRow[0].btnDelete");
		// Kitchen has rows in it, so deleting it asks for confirmation first.
		Assert.Contains("textMessage \"All items in this group are deleted.\"", app.Show());
		app.Run("click rectButtonYes");
		app.Run("click btnEditDone");
		// Only Tea, with ItemID 5, is left in every table. Kitchen's whole subtree and its
		// sub-info rows are gone. Adding "" turns the query result into a string.
		foreach (string table in new[] { "T_ITEMS", "T_HISTORIES", "T_PRICES", "T_MEMOS" })
			Assert.Equal(table == "T_ITEMS" ? "Tea" : "5", Scalar("SELECT group_concat(" + (table == "T_ITEMS" ? "ItemName" : "ItemID") + ") AS v FROM " + table + " WHERE ItemID > 0") + "");
		Assert.Contains("textCurGpItems \"1\"", app.Show());
		app.NoErrors();
	}

	[Fact]
	public void RevertPutsBackTheItemItsHistoryPricesAndMemosAsTheyWereOnOpening()
	{
		using var app = new App();
		// Milk starts with a count of 1 (stored as 100) and one history, price and memo row.
		Item(0, 0, "Milk", subInfo: true);
		app.Boot();
		app.Run("click 1", "click btnCurrentPlus", Name("Oat milk"), "click segPrice", Plus,
			"type inputStore \"Mall\"", "click btnPriceOK", "click segMemo", "click btnSubInfoEdit",
			"click MemoItemRow[0].btnDelMark", "click MemoItemRow[0].btnDelete", "click btnSubInfoEditDone");
		// The plus step added a history row, a price was added, and the memo was deleted, giving
		// 2,2,0.
		Assert.Equal("2,2,0", Scalar("SELECT (SELECT COUNT(*) FROM T_HISTORIES) || ',' || (SELECT COUNT(*) FROM T_PRICES) || ',' || (SELECT COUNT(*) FROM T_MEMOS) AS v"));
		app.Run("click btnRevert");
		string screen = app.Show();
		Assert.Contains("textItemName \"Milk\"", screen);
		Assert.Contains("textCurrentValue \"1\"", screen);
		Assert.Contains("btnRevert [button off]", screen);
		Assert.Contains("textItemName \"Milk\"", Row(screen, 1));
		// Revert puts back exactly the rows that were there when the item was opened.
		Assert.Equal("1,1,1", Scalar("SELECT (SELECT COUNT(*) FROM T_HISTORIES) || ',' || (SELECT COUNT(*) FROM T_PRICES) || ',' || (SELECT COUNT(*) FROM T_MEMOS) AS v"));
		Assert.Equal("Milk|100", Scalar("SELECT ItemName || '|' || NumberOfPieces AS v FROM T_ITEMS WHERE ItemID = 1"));
		app.Run(Back);
		// The list row also shows the restored count.
		Assert.Contains("textNumOfItem \"1\"", Row(app.Show(), 1));
		app.NoErrors();
	}
}
