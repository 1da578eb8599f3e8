// The player's start-up jobs: first and later starts, the database error, the tabs and the ads.
using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test builds an App, some of them with a locale, and then checks the database file, the
/// loaded scenes, the screen text and the output log.
/// </summary>
public class StartTests
{
	[Theory]
	[InlineData("en_US.UTF-8", "List / Input,Check,Notes,Search,Settings")]
	[InlineData("ja_JP.UTF-8", "一覧 / 入力,チェック,メモ,検索,設定")]
	public void FirstStartCreatesTheDatabaseAndShowsTheListTab(string lang, string footer)
	{
		// The locale picks the language of the footer labels and of the messages.
		using var app = new App(lang: lang);
		// The first start creates the database file under Documents in the App's folder.
		Assert.True(File.Exists(Path.Combine(app.Dir, "Documents", "mydata.db")));
		string screen = app.Show();
		Assert.Contains("textCurGroups \"0\"", screen);
		Assert.Contains("textCurGpItems \"0\"", screen);
		string[] tabs = footer.Split(',');
		foreach (string tab in tabs) Assert.Contains("textMenu \"" + tab + "\"", screen);
		Assert.Contains("textMenu \"" + tabs[0] + "\" <fontSelected>", screen);
		// App.Output gathers the log since start-up, which includes the banner load.
		Assert.Contains("[ad] banner loaded", app.Output);
		app.NoErrors();
	}

	[Fact]
	public void SecondStartGoesStraightToTheMainScene()
	{
		using var app = new App();
		// The restart runs with the database from the first start, so it is no longer a first run
		// and scene 1 is MainScene.
		app.Boot();
		Assert.False(AppManager.Instance.isFirstRun);
		Assert.Equal("MainScene", SceneManager.GetSceneAt(1).name);
		// The root group name shown is the default one.
		Assert.Contains("textCurGpName \"My Inventory\"", app.Show());
		app.NoErrors();
	}

	[Theory]
	[InlineData("en_US.UTF-8", "Database does not exist or there is inconsistency.")]
	[InlineData("ja_JP.UTF-8", "データベースが存在しないか、不整合があります。")]
	public void AMissingDatabaseShowsTheErrorAndNoMainScene(string lang, string message)
	{
		using var app = new App(lang: lang);
		// Removing the database before the restart leads to the error screen, and only one scene
		// stays loaded.
		File.Delete(Path.Combine(app.Dir, "Documents", "mydata.db"));
		app.Boot();
		Assert.Contains("textErrorMessage \"" + message + "\"", app.Show());
		Assert.Equal(1, SceneManager.sceneCount);
		// The help button opens a web page in the browser.
		Assert.Contains("[browser] open http", app.Run("click btnHelp"));
	}

	[Fact]
	public void ADatabaseLackingATableShowsTheError()
	{
		using var app = new App();
		// Dropping one table is enough for the start-up check to fail and keep the main screen
		// away.
		new SqliteDatabase(DataManager.DBName, false).ExecuteNonQuery("DROP TABLE T_TABMEMOS;", null);
		app.Boot();
		Assert.Contains("textErrorMessage \"Database does not exist", app.Show());
		Assert.DoesNotContain("textCurGpName", app.Show());
	}

	[Theory]
	[InlineData("Check", "textMenu \"Check\" <fontSelected>")]
	[InlineData("Notes", "textTitle \"Notes (0)\"")]
	[InlineData("Search", "inputName [input \"\"]")]
	[InlineData("Setting", "inputRootGroupName [input \"My Inventory\"]")]
	public void EachTabShowsItsScreenAndMarksItsFooterItem(string tab, string seen)
	{
		using var app = new App();
		// Tab names match the menu item names, so the settings tab is "Setting", without an "s".
		app.Run("click menuItem" + tab);
		string screen = app.Show();
		Assert.Contains(seen, screen);
		// The tab's own footer label, on the next indented line, must be marked as selected.
		Assert.Matches("menuItem" + tab + " \\[button\\]\n  textMenu \".*\" <fontSelected>", screen);
		Assert.DoesNotContain("textMenu \"List / Input\" <fontSelected>", screen);
		Assert.DoesNotContain("textCurGpName", screen);
		// Going back to the list tab shows the root group again.
		app.Run("click menuItemList");
		Assert.Contains("textCurGpName \"My Inventory\"", app.Show());
		app.NoErrors();
	}
}
