// The data layer that the start-up rests on, through the app's own classes as the app calls them.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildTests
{
	/// <summary>DataManager, SettingData and AppManager as components, on a first run.</summary>
	static void FirstRun()
	{
		// The calls below reach each component through its static Instance, so all three objects
		// are made before any of them is used.
		new GameObject("AppManager").AddComponent<AppManager>();
		new GameObject("DataManager").AddComponent<DataManager>();
		new GameObject("SettingData").AddComponent<SettingData>();
		// isFirstRun is set before CreateTables and StartSettingData run, so both see a first run.
		AppManager.Instance.isFirstRun = true;
		DataManager.Instance.CreateTables();
		SettingData.Instance.StartSettingData();
	}

	[Fact]
	public void FirstRunLeavesTheFifteenTablesAndOneMissingIsRefused()
	{
		using var app = new App(boot: false);
		FirstRun();
		Assert.True(AppManager.Instance.IsCorrectTableCount());
		// One table is dropped through a new connection to the same database file, so the second
		// check sees one table fewer than the first.
		new SqliteDatabase(DataManager.DBName, false).ExecuteNonQuery("DROP TABLE T_HIST_ICON;", null);
		Assert.False(AppManager.Instance.IsCorrectTableCount());
	}

	[Theory]
	[InlineData("en_US.UTF-8", "Cancel")]
	[InlineData("ja_JP.UTF-8", "キャンセル")]
	public void LocalStringsComeInTheSystemLanguage(string lang, string cancel)
	{
		using var app = new App(boot: false, lang: lang);
		FirstRun();
		AppManager.Instance.CacheTablesToDictionary();
		Assert.Equal(cancel, DataManager.Instance.GetLocalString("Cancel"));
		// A key that has no local string comes back unchanged, as the key itself.
		Assert.Equal("No such key", DataManager.Instance.GetLocalString("No such key"));
	}

	[Fact]
	public void ASavedSettingReadsBackAfterANewStart()
	{
		using var app = new App(boot: false);
		FirstRun();
		SettingData.Instance.SetAndSaveKeyTopLvGrpName("Pantry");
		SettingData.Instance.SetAndSaveKeyPassCode(1234);
		// isFirstRun is cleared so the new SettingData does not start as a first run.
		// DestroyImmediate removes the old SettingData at once, which leaves the new one as the
		// only one.
		AppManager.Instance.isFirstRun = false;
		Object.DestroyImmediate(SettingData.Instance.gameObject);
		new GameObject("SettingData").AddComponent<SettingData>();
		SettingData.Instance.StartSettingData();
		Assert.Equal("Pantry", SettingData.Instance.topLevelGroupName);
		Assert.Equal(1234, SettingData.Instance.passCode);
	}
}
