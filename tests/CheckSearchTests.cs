// The check tab and the search tab, typed into the player as a user taps them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class CheckSearchTests
{
	const string Check = "click menuItemCheck", Search = "click menuItemSearch", Settings = "click menuItemSetting",
		Find = "click objSearch", Back = "call InputItemController.OnClickBack";

	static readonly DateTime today = DateTime.Today;
	/// <summary>A day of this month as YYYYMMDD (the calendar opens on this month).</summary>
	static int Day(int d) => int.Parse(new DateTime(today.Year, today.Month, d).ToString("yyyyMMdd"));
	static int Today => int.Parse(today.ToString("yyyyMMdd"));

	static void Sql(string sql, Dictionary<string, object> p = null) => new SqliteDatabase(DataManager.DBName, false).ExecuteNonQuery(sql, p);
	static object Scalar(string sql) => new SqliteDatabase(DataManager.DBName, false).ExecuteQuery(sql, null).Rows[0]["v"];

	/// <summary>A T_ITEMS row written behind the app's back (counts in hundredths, modes "or less", dates YYYYMMDD).</summary>
	static void Item(string name, int parent = 0, int type = 0, int count = 500, int adv = 0, int warn = 0,
		int advDate = 0, int warnDate = 0, int baseDate = 0, int modified = 0, int order = 0) =>
		Sql("INSERT INTO T_ITEMS (ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate, RegistDate, RegistTime, ModifyDate, ModifyTime) "
			+ "VALUES (:p, :o, :t, :n, 0, :c, :a, :w, 0, 0, 'pcs', 100, '', :b, :ad, :wd, 0, 0, :m, 0)",
			new Dictionary<string, object> { [":p"] = parent, [":o"] = order, [":t"] = type, [":n"] = name, [":c"] = count, [":a"] = adv,
				[":w"] = warn, [":b"] = baseDate, [":ad"] = advDate, [":wd"] = warnDate, [":m"] = modified });

	/// <summary>The names of the rows (or cells) on the screen, top to bottom.</summary>
	static string Names(string screen) => string.Join(",", Regex.Matches(screen, "textName \"([^\"]*)\"").Select(m => m.Groups[1].Value));
	static string Paths(string screen) => string.Join(",", Regex.Matches(screen, "textPath \"([^\"]*)\"").Select(m => m.Groups[1].Value));

	/// <summary>The number dialog's key taps for a value, then OK.</summary>
	static string[] Number(string open, string value) =>
		new[] { open }.Concat(value.Select(c => "call NumberInputDialog.OnClickNumber " + c)).Append("call NumberInputDialog.OnClickOK").ToArray();

	// ---------------- the check tab ----------------

	/// <summary>A folder and one item of each alert kind: Milk (count warning, in Kitchen), Rice (count
	/// attention), Tea (date warning), Jam (date attention), Eggs (none).</summary>
	static void AlertItems()
	{
		Item("Kitchen", type: 1, order: 5);
		Item("Milk", parent: 1, count: 0);
		Item("Rice", count: 200, adv: 300, warn: 100, order: 1);
		Item("Tea", warnDate: Today, order: 2);
		Item("Jam", advDate: Day(1), warnDate: int.Parse(today.AddDays(1).ToString("yyyyMMdd")), order: 3);
		Item("Eggs", order: 4);
	}

	[Fact]
	public void TheCheckTabListsItemsInAlertUnderFolderHeadersWithTheRootCountersAndBadgeAndRemembersItsFilters()
	{
		using var app = new App();
		AlertItems();
		app.Run(Check);
		string screen = app.Show();
		Assert.Equal("My Inventory,My Inventory / Kitchen", Paths(screen));
		Assert.Equal("Rice,Tea,Jam,Milk", Names(screen));
		foreach (string counter in new[] { "textCurGpWarns", "textCurGpAdvs", "textCurGpDateWarns", "textCurGpDateAdvs" })
			Assert.Contains(counter + " \"1\"", screen);
		Assert.Contains("textBadge \"4\"", screen);
		Assert.DoesNotContain("objLimitMessage", screen);
		Assert.Contains("chkBtnNumWrn \"num.\" #FF0000 [switch on]", screen);
		app.Run("click InventoryCheckListController.chkBtnNumWrn.btnBox");
		string filtered = app.Show();
		Assert.Contains("chkBtnNumWrn \"num.\" #FF0000 [switch off]", filtered);
		Assert.Equal("Rice,Tea,Jam", Names(filtered));
		Assert.DoesNotContain("textCurGpWarns", filtered);
		Assert.Contains("textBadge \"3\"", filtered);
		app.Boot();
		Assert.Equal("Rice,Tea,Jam", Names(app.Run(Check, "show")));
		app.NoErrors();
	}

	[Fact]
	public void TheCheckTabSortsByNameWithRowShortcutsSwitchesToTheGridScrollsToTopAndRemembersThat()
	{
		using var app = new App();
		AlertItems();
		app.Run(Check, "click InventoryCheckListController.chgbtnSort.btnBase");
		string byName = app.Show();
		Assert.Equal("Jam,Milk,Rice,Tea", Names(byName));
		Assert.Equal("", Paths(byName));
		Assert.Equal(4, Regex.Matches(byName, "objShortCutButton \\[button\\]").Count);
		app.Run("click btnSwitchList");
		string grid = app.Show();
		Assert.Contains("btnSwithThumb [button]", grid);
		Assert.DoesNotContain("objShortCutButton", grid);
		Assert.Equal("Jam,Milk,Rice,Tea", Names(grid));
		app.AssertScrollTopGoesUp<InventoryCheckListController>("btnScrollTop");
		app.Boot();
		string again = app.Run(Check, "show");
		Assert.Contains("btnSwithThumb [button]", again);
		Assert.Equal("Jam,Milk,Rice,Tea", Names(again));
		Assert.Contains("objShortCutButton", app.Run("click btnSwithThumb", "show"));
		app.NoErrors();
	}

	[Fact]
	public void ACheckRowOpensTheItemInViewModeWhoseChangeShowsOnBothTabsAndAHeaderShortcutOpensItsFolder()
	{
		using var app = new App();
		AlertItems();
		app.Run(Check, "click 3");
		string item = app.Show();
		Assert.Contains("textItemName \"Rice\"", item);
		Assert.Contains("textBackFolderName \"Back\"", item);
		Assert.DoesNotContain("objBtnDone", item);
		app.Run("call InputItemController.OnClickCurrentPlus", "call InputItemController.OnClickCurrentPlus", Back);
		string check = app.Show();
		Assert.Equal("Tea,Jam,Milk", Names(check));
		Assert.Contains("textBadge \"3\"", check);
		app.Run("click menuItemList");
		Assert.Contains("textNumOfItem \"4\"", app.Show());
		app.Run(Check, "click GroupPathSeparater[1].tfShortCutButton");
		string folder = app.Show();
		Assert.Contains("textCurGpName \"Kitchen\"", folder);
		Assert.Equal("Milk", Names(folder));
		app.NoErrors();
	}

	// A new item from the check tab goes into the top folder, last or (by the setting's segment 0)
	// first, also when the top folder holds no row yet (its order then starts from 0, or from -99999
	// for first).
	[Theory]
	[InlineData(1, "Beans,Rice", 1)]
	[InlineData(0, "Rice,Beans", -100000)]
	public void AnItemAddedFromTheCheckTabGoesIntoTheTopFolderFirstOrLast(int segment, string order, int firstOrder)
	{
		using var app = new App();
		app.Run(Settings, "click SettingController.segNewItem.btnSegItems[" + segment + "]", Check);
		foreach (string name in new[] { "Beans", "Rice" })
			app.Run("click btnAddItem", "type inputItemName \"" + name + "\"", "call InputItemController.OnClickDone");
		Assert.Equal(order, Names(app.Show()));
		Assert.Equal(firstOrder, Scalar("SELECT ItemOrder AS v FROM T_ITEMS WHERE ItemName = 'Beans' AND ParentItemID = 0 AND ItemID > 0"));
		app.Run("click menuItemList");
		Assert.Equal(order, Names(app.Show()));
		app.NoErrors();
	}

	// Share type 0 the image only, 1 the text only, 2 both.
	[Theory]
	[InlineData(0, false, true)]
	[InlineData(1, true, false)]
	[InlineData(2, true, true)]
	public void ShareSendsTheCheckListAsTextImageOrBoth(int type, bool text, bool image)
	{
		using var app = new App();
		AlertItems();
		app.Run(Settings, "click SettingController.segShareType.btnSegItems[" + type + "]");
		string shared = app.Run(Check, "click btnShare", "wait 4");
		Assert.Equal(text, shared.Contains("Rice\t2 pcs\nTea\t5 pcs\nJam\t5 pcs\nMilk\t0 pcs\n"));
		var file = Regex.Match(shared, "\\[share\\] image (\\S+) 750x1100");
		Assert.Equal(image, file.Success);
		if (image) Assert.True(System.IO.File.Exists(file.Groups[1].Value));
		Assert.DoesNotContain("Exception", shared);
		app.NoErrors();
	}

	// The image is the list's pages (1100 pixels each) stitched; 44 rows with their header and its
	// shortcut (100 each) and the capture padding (30) make 5 pages, too many.
	[Theory]
	[InlineData(30, "[share] image", "750x3230")]
	[InlineData(44, "[popup] Error: Too many pages. [OK]", null)]
	public void TheShareImageStitchesUpToFourPagesAndMoreShowTheErrorPopup(int rows, string seen, string size)
	{
		using var app = new App();
		for (int i = 1; i <= rows; i++) Item("i" + i, count: 0, order: i);
		app.Run(Settings, "click SettingController.segShareType.btnSegItems[0]");
		string shared = app.Run(Check, "click btnShare", "wait 4");
		Assert.Contains(seen, shared);
		Assert.Equal(size != null, shared.Contains("[share]"));
		if (size != null) Assert.Contains(" " + size + "\n", shared);
		Assert.Equal(rows, Regex.Matches(app.Show(), "textName").Count);
		app.NoErrors();
	}

	// Each filter alone (date attention, date warning, count attention, count warning) and none: an
	// attention filter leaves out items past their warning; a date due today is past it; an item
	// past both a date and a count warning shows for either warning filter.
	[Theory]
	[InlineData("DateAdv,NumAdv,NumWrn", "Tea")]
	[InlineData("DateWrn,NumAdv,NumWrn", "Jam")]
	[InlineData("DateAdv,DateWrn,NumAdv", "Milk")]
	[InlineData("DateAdv,DateWrn,NumWrn", "Rice")]
	[InlineData("DateAdv,DateWrn,NumAdv,NumWrn", "")]
	public void TheFiltersPickTheirAlertLevels(string off, string seen)
	{
		using var app = new App();
		AlertItems();
		Item("Oats", count: 0, warnDate: Today, order: 6);
		app.Run(Check);
		foreach (string filter in off.Split(',', StringSplitOptions.RemoveEmptyEntries))
			app.Run("click InventoryCheckListController.chkBtn" + filter + ".btnBox");
		string screen = app.Show();
		Assert.Equal(seen, string.Join(",", Names(screen).Split(',').Where(n => n != "Oats")));
		// Oats is past both its count and its date warning: it shows for either.
		Assert.Equal(!off.Contains("DateWrn") || !off.Contains("NumWrn"), Names(screen).Contains("Oats"));
		Assert.Equal(seen != "" || Names(screen).Contains("Oats"), screen.Contains("btnShare [button]"));
		app.NoErrors();
	}

	// ---------------- the search tab ----------------

	/// <summary>Milk (count 1, dated the 5th, changed the 5th, a memo and a price), Rice (5, the 15th,
	/// changed the 15th), Tea (3, no date, changed the 25th), all in the top folder; Milk in the item
	/// name history.</summary>
	static void SearchItems()
	{
		Item("Milk", count: 100, baseDate: Day(5), modified: Day(5), order: 1);
		Item("Rice", count: 500, baseDate: Day(15), modified: Day(15), order: 2);
		Item("Tea", count: 300, modified: Day(25), order: 3);
		const string milk = "(SELECT ItemID FROM T_ITEMS WHERE ItemName = 'Milk')";
		Sql("INSERT INTO T_MEMOS (ItemID, MemoOrder, MemoItemName, MemoValue, dtimeItemName, dtimeValue) VALUES (" + milk + ", 0, 'Brand', 'Acme', 0, 1)");
		Sql("INSERT INTO T_PRICES (ItemID, PriceOrder, PriceDate, PriceTime, PriceStore, PriceValue, dtimeStore) VALUES (" + milk + ", 0, 0, 0, 'Market', '120', 0)");
		Sql("INSERT INTO T_HIST_ITEMNAME (ItemName, dtime) VALUES ('Milk', 0)");
	}

	[Fact]
	public void SearchOptionsPickedFromTheirHistoriesFindTheItemUnderItsHeaderAndBackAndClearReturnToEmptyOptions()
	{
		using var app = new App();
		Item("Kitchen", type: 1);
		SearchItems();
		Sql("UPDATE T_ITEMS SET ParentItemID = 1 WHERE ItemName = 'Milk'");
		app.Run(Search, "click btnNameHistory", "click TextCellItem[0]", "click btnShopHistory", "click TextCellItem[0]",
			"click btnNotesHistory", "click TextCellItem[0]");
		string options = app.Show();
		Assert.Contains("inputName [input \"Milk\"]", options);
		Assert.Contains("inputShop [input \"Market\"]", options);
		Assert.Contains("inputNote [input \"Acme\"]", options);
		app.Run(Find);
		string results = app.Show();
		Assert.Equal("My Inventory / Kitchen", Paths(results));
		Assert.Equal("Milk", Names(results));
		Assert.Contains("textNumOfResults \"1  item\"", results);
		Assert.DoesNotContain("inputName", results);
		app.Run("click objBack");
		string back = app.Show();
		Assert.Contains("inputName [input \"Milk\"]", back);
		Assert.DoesNotContain("textName", back);
		app.Run("click objClear");
		Assert.Contains("inputName [input \"\"]", app.Show());
		Assert.Contains("textNumOfResults \"3  items\"", app.Run(Find, "show"));
		app.NoErrors();
	}

	const string Dates = "click btnDateArea", Updated = "click btnUpDateArea", Ok = "click btnDateEntryOK";

	public static IEnumerable<object[]> Conditions()
	{
		object[] Case(string seen, params string[] steps) => new object[] { steps, seen };
		yield return Case("Milk,Rice", "type inputName \"i\"");
		yield return Case("Milk", "type inputNote \"cm\"");
		yield return Case("Milk", "type inputNote \"bran\"");
		yield return Case("Milk", "type inputShop \"ark\"");
		yield return Case("Rice,Tea", Number("click btnNumFrom", "3"));
		yield return Case("Milk,Tea", Number("click btnNumTo", "3"));
		yield return Case("Milk,Rice,Tea", Number("click btnNumFrom", "3").Append("click btnOnOffNum").ToArray());
		yield return Case("Rice", Dates, "click btnOnOffFromDate", "click " + Day(15), Ok);
		yield return Case("Milk", Dates, "click imgBtnToDate", "click " + Day(5), Ok);
		yield return Case("Tea", Dates, "click btnOnOffFromDate", "click " + Day(10), Ok, "click btnOnOffNotSet");
		yield return Case("Rice", "click btnOnOffNotSet", Dates, "click btnOnOffFromDate", "click " + Day(10), Ok);
		yield return Case("Milk,Rice,Tea", Dates, "click btnOnOffFromDate", "click " + Day(10), "click btnOnOffFromDate", Ok);
		yield return Case("Milk,Rice,Tea", Dates, "click btnOnOffFromDate", "click " + Day(10), "click btnDateEntryCancel");
		yield return Case("Rice,Tea", Updated, "click btnOnOffFromDate", "click " + Day(15), Ok);
		yield return Case("Milk,Rice", Updated, "click btnOnOffToDate", "click " + Day(15), Ok);
	}

	// Each condition and bound: text (any part, memos by subject or value, shops by any price),
	// quantity from/to (and its switch turning both off), date from/to (bounds included, undated
	// items never in a range), "not set" (clearing the dates; a later date range turns it off), a switched-off bound
	// or a cancel, updated from/to.
	[Theory]
	[MemberData(nameof(Conditions))]
	public void EachSearchConditionNarrowsTheResults(string[] steps, string seen)
	{
		using var app = new App();
		SearchItems();
		app.Run(Search);
		app.Run(steps);
		Assert.Equal(seen, Names(app.Run(Find, "show")));
		app.NoErrors();
	}

	[Theory]
	[InlineData(100, false)]
	[InlineData(101, true)]
	public void OverAHundredResultsShowTheFirstHundredAndTheLimitMessage(int items, bool limit)
	{
		using var app = new App();
		for (int i = 1; i <= items; i++) Item("i" + i, order: i);
		string screen = app.Run(Search, Find, "show");
		Assert.Contains("textNumOfResults \"" + items + "  items\"", screen);
		Assert.Equal(100, Regex.Matches(screen, "textName").Count);
		Assert.Equal(limit, screen.Contains("objLimitMessage \"Can't show more than 100 items\""));
		app.NoErrors();
	}

	[Fact]
	public void AResultOpensInViewModeItsShortcutOpensTheFolderAndAChangeElsewhereClearsTheResults()
	{
		using var app = new App();
		Item("Kitchen", type: 1);
		SearchItems();
		Sql("UPDATE T_ITEMS SET ParentItemID = 1 WHERE ItemName = 'Milk'");
		app.Run(Search, Find, "click 2");
		string item = app.Show();
		Assert.Contains("textItemName \"Milk\"", item);
		Assert.Contains("textBackFolderName \"Back\"", item);
		app.Run("call InputItemController.OnClickCurrentPlus", Back);
		Assert.Contains("textNumOfItem \"2\"", app.Show());
		app.Run("click InventorySearchController.chgbtnSort.btnBase", "click InventoryItemRowShortCut[0].objShortCutButton");
		Assert.Contains("textCurGpName \"Kitchen\"", app.Show());
		app.Run("click 2", "call InputItemController.OnClickCurrentMinus", Back, Search);
		string fresh = app.Show();
		Assert.DoesNotContain("textName", fresh);
		Assert.Contains("inputName [input \"\"]", fresh);
		Assert.Contains("textNumOfItem \"1\"", app.Run(Find, "show"));
		app.NoErrors();
	}
}
