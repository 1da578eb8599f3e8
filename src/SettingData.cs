/*
 * Keeps the user settings as rows in a key/value table, T_SETTINGS, in the SQLite database, and
 * mirrors each row in a public property with a private setter. One instance lives across scene
 * loads. StartSettingData must be called after AppManager is set up. On a first run it creates the
 * table and copies old PlayerPrefs values into it, and then it loads every property, using a
 * default for a missing or unreadable row. Each SetAndSave method sets the property and then
 * writes the value as text, so the cached value and the table stay in step. Flags are stored as 1
 * or 0.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class SettingData : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to run Awake. Any later instance destroys its own GameObject, so
	/// this always refers to the one that stayed.
	/// </summary>
	public static SettingData Instance { get; private set; }

	/// <summary>
	/// These strings are the row keys in T_SETTINGS. If a string changes, the value saved under the
	/// old key is no longer found, and users fall back to the default.
	/// </summary>
	private const string KeyTopLvGrpName = "KeyTopLvGrpName";
	private const string KeyDfltDateLbl = "KeyDfltDateLbl";
	private const string KeyDfltItemIconID = "KeyDfltItemIconID";
	private const string KeyDfltFldrIconID = "KeyDfltFldrIconID";
	private const string KeyDfltNumerative = "KeyDfltNumerative";
	private const string KeyDfltFewerMore = "KeyDfltFewerMore";
	private const string KeyDelConfirm = "KeyDelConfrim";
	private const string KeyThemeColor = "KeyThemeColor";
	private const string KeyScreenLock = "KeykcoLneercS";
	private const string KeyPassCode = "KeyEdocwp";
	private const string KeyLastListThumb = "KeyLastListThumb";
	private const string KeyLastListThumbCK = "KeyLastListThumbCK";
	private const string KeyLastListThumbSC = "KeyLastListThumbSC";
	private const string KeyLastSortIndex = "KeyLastSortIndex";
	private const string KeyLastSortIndexCK = "KeyLastSortIndexCK";
	private const string KeyLastSortIndexSC = "KeyLastSortIndexSC";
	private const string KeyDispGroupName = "KeyTopLvGrKeyHideGroupNamepName";
	private const string KeyDispNumOfItem = "KeyHideNumOfItem";
	private const string KeyDispNumOfWnAl = "KeyHideNumOfWnAl";
	private const string KeyDispDateOfWA = "KeyHideDateOfWA";
	private const string KeyDispItemName = "KeyHideItemName";
	private const string KeyDispLimitDate = "KeyHideLimitDate";
	private const string KeyDispNumOfCur = "KeyHideNumOfCur";
	private const string KeyDispNumerative = "KeyHideNumerative";
	private const string KeyDispDateCapt = "KeyDispDateCapt";
	private const string KeyClearDate = "KeyClearDate";
	private const string KeyCopyDate = "KeyCopyDate";
	private const string KeyNewOrderHead = "KeyNewOrderHead";
	private const string KeyChkDateAdv = "KeyChkDateAdv";
	private const string KeyChkDateWarn = "KeyChkDateWarn";
	private const string KeyChkNumAdv = "KeyChkNumAdv";
	private const string KeyChkNumWarn = "KeyChkNumWarn";
	private const string KeyIconBadge = "KeyIconBadge";
	private const string KeyNotification = "KeyNotification";
	private const string KeyNotificationTM = "KeyNotificationTM";
	private const string KeyDateFmtYMDOrder = "KeyDateFmtYMDOrder";
	private const string KeyDateFmtDelimiter = "KeyDateFmtDelimiter";
	private const string KeyDateFmtZeroSuppres = "KeyDateFmtZeroSuppres";
	private const string KeyDecimalPoint = "KeyDecimalPoint";
	private const string KeyLastSelectedIconType = "KeyLastSelectedIconType";
	private const string KeyLastSelectedSubInfo = "KeyLastSelectedSubInfo";
	private const string KeyShareType = "KeyShareType";
	private const string KeyGridlineInListView = "KeyGridlineInListView";
	private const string KeyGridlineInGridView = "KeyGridlineInGridView";
	private const string KeyGridlineInIconView = "KeyGridlineInIconView";
	private const string KeyEnergySavingMode = "KeyEnergySavingMode";
	private const string KeyLastOrgIconShape = "KeyLastOrgIconShape";
	private const string KeyMigrated = "KeyMigrated";
	private const string KeyStoreReview = "KeyStoreReview";

	/// <summary>
	/// Has no public property. It is read only through GetThemeColorID and written by LoadData and
	/// SetAndSaveKeyThemeColor.
	/// </summary>
	private int themeColorID = 0;

	/// <summary>
	/// Set at the end of LoadData. Only GetThemeColorID checks it.
	/// </summary>
	private bool isLoaded = false;


	/// <summary>
	/// SelectValue binds :p_key. Because key is the primary key of the table, at most one row comes
	/// back.
	/// </summary>
	private const string SQL_S_T_SETTINGS_VALUES = "SELECT value FROM T_SETTINGS WHERE key = :p_key;";
	/// <summary>
	/// Since key is the primary key, this statement overwrites an existing row or adds a new one.
	/// The values are bound in column order, key and then value.
	/// </summary>
	private const string SQL_R_T_SETTINGS_VALUES = "INSERT OR REPLACE INTO T_SETTINGS VALUES (:p_key, :p_value);";


	/// <summary>
	/// Cached setting values. Only LoadData and the SetAndSave methods in this class assign them,
	/// and reading them does not touch the database.
	/// </summary>
	public string topLevelGroupName { get; private set; }
	public string defaultDateLabel { get; private set; }
	public int defaultItemIconID { get; private set; }
	public int defaultFolderIconID { get; private set; }
	public string defaultNumerative { get; private set; }
	public int defaultFewerOrMore { get; private set; }
	
	public bool isDeleteConfirm { get; private set; }
	public int iScreenLock { get; private set; }
	public int passCode { get; private set; }
	
	public int lastListThumb { get; private set; }
	public int lastListThumbCheck { get; private set; }
	public int lastListThumbSearch { get; private set; }

	public int lastSortIndex { get; private set; }
	public int lastSortIndexCheck { get; private set; }
	public int lastSortIndexSearch { get; private set; }

	public bool isDispGroupName { get; private set; }
	public bool isDispNumOfItem { get; private set; }
	public bool isDispNumOfWnAl { get; private set; }
	public bool isDispDateOfWA { get; private set; }
	public bool isDispItemName { get; private set; }
	public bool isDispLimitDate { get; private set; }
	public bool isDispNumOfCur { get; private set; }
	public bool isDispNumerative { get; private set; }
	public bool isDispDateCapt { get; private set; }
	public bool isClearDate { get; private set; }
	public bool isCopyDate { get; private set; }
	public bool isNewItemOrderHead { get; private set; }

	public bool isChkDateAdv { get; private set; }
	public bool isChkDateWarn { get; private set; }
	public bool isChkNumAdv { get; private set; }
	public bool isChkNumWarn { get; private set; }

	public bool isIconBadge { get; private set; }
	public bool isNotification { get; private set; }
	public int iNotificationTime { get; private set; }

	public int dateFmtYMDOrder { get; private set; }
	public string dateFmtDelimiter { get; private set; }
	public bool dateFmtZeroSuppres { get; private set; }

	public string decimalPoint { get; private set; }
	
	public int lastSelectedIconType { get; private set; }
	public int lastSelectedSubInfo { get; private set; }
	
	public int shareType { get; private set; }
	public bool isGridlineInListView { get; private set; }
	public bool isGridlineInGridView { get; private set; }
	public bool isGridlineInIconView { get; private set; }

	public bool isEnergySavingMode { get; private set; }
	public int lastOrgIconShape { get; private set; }
	public int storeReviewYMD { get; private set; }

	/// <summary>
	/// Set to true in LoadData and never stored in the table.
	/// </summary>
	public bool IsImageFmtPNG { get; private set; }


	/// <summary>
	/// Singleton guard. A second SettingData destroys its whole GameObject and returns before it
	/// can replace Instance.
	/// </summary>
	void Awake() {
		if(Instance != null) {
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Use this for initialization
	public void StartSettingData () {
		// Table creation and migration run only when AppManager reports a first run. LoadData runs
		// every time, and it uses defaults for any row that is absent.
		if(AppManager.Instance.isFirstRun) {
			Debug.Log("StartSettingData() isFirstRun true");
			CreateSettingTable();
		}
		LoadData();
	}

	/// <summary>
	/// Asks sqlite_master whether T_SETTINGS exists. If it does, the method returns before CREATE
	/// and before migration, so old PlayerPrefs values are copied only into a table created in this
	/// call.
	/// </summary>
	void CreateSettingTable() {

		SqliteDatabase sqlDB = new SqliteDatabase(DataManager.DBName, false);
		DataTable dataTable = sqlDB.ExecuteQuery("select count(*) as cnt from sqlite_master where type='table' and name='T_SETTINGS';", null);

		//存在チェック
		foreach(DataRow row in dataTable.Rows) {
			int cnt = (int)row["cnt"];
			
			// A count above 0 means the table is there. A count of 0 falls through to creation.
			if(0 < cnt) {
				Debug.Log("T_SETTINGS is already exist");
				return;
			}
		}

		string commandText = "CREATE TABLE IF NOT EXISTS T_SETTINGS (key TEXT PRIMARY KEY, value TEXT);";
		
		sqlDB.ExecuteNonQuery(commandText, null);
		// Must follow the CREATE, because every migrated value is written into the new table.
		MigrateSettings();
	}

	/// <summary>
	/// Returns the first matching row's text and sets isNothing to false. With no row it returns an
	/// empty string and sets isNothing to true. This lets callers tell a stored empty string apart
	/// from a missing key.
	/// </summary>
	string SelectValue(string key, out bool isNothing) {
		SqliteDatabase sqlDB = new SqliteDatabase(DataManager.DBName, false);

		//key
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(":p_key", key);

		string ret = string.Empty;
		isNothing = true;

		DataTable dataTable = sqlDB.ExecuteQuery(SQL_S_T_SETTINGS_VALUES, parameters);
		foreach (DataRow row in dataTable.Rows) {
			ret = (string)row["value"];
			isNothing = false;
			break;
		}
	
		return ret;
	}

	/// <summary>
	/// Opens its own SqliteDatabase for each call, as SelectValue does, so every saved setting is a
	/// separate statement.
	/// </summary>
	void UpdateValue(string key, string value) {
		SqliteDatabase sqlDB = new SqliteDatabase(DataManager.DBName, false);

		//value
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters[":p_key"] = key;
		parameters[":p_value"] = value;
		sqlDB.ExecuteNonQuery(SQL_R_T_SETTINGS_VALUES, parameters);
	}

	/// <summary>
	/// Gives defaultValue both when the row is missing and when its text does not parse. For
	/// example, a stored "abc" yields defaultValue.
	/// </summary>
	float GetFloat(string key, float defaultValue) {
		bool isNothing = false;
		string valueStr = SelectValue(key, out isNothing);
		if(isNothing) {
			return defaultValue;
		} else {
			float val = 0;
			if(!float.TryParse(valueStr, out val)) {
				return defaultValue;
			} else {
				return val;
			}
		}
	}

	/// <summary>
	/// A stored "1" yields 1. A stored "1.5" or "True" fails int.TryParse and yields defaultValue,
	/// as a missing row does.
	/// </summary>
	int GetInt(string key, int defaultValue) {
		bool isNothing = false;
		string valueStr = SelectValue(key, out isNothing);
		if(isNothing) {
			return defaultValue;
		} else {
			int val = 0;
			if(!int.TryParse(valueStr, out val)) {
				return defaultValue;
			} else {
				return val;
			}
		}
	}


	/// <summary>
	/// No parsing is done, so a stored empty string comes back as it is and is not replaced by the
	/// default.
	/// </summary>
	string GetString(string key, string defaultValue) {
		bool isNothing = false;
		string valueStr = SelectValue(key, out isNothing);
		if(isNothing) {
			return defaultValue;
		} else {
			return valueStr;
		}
	}


	/// <summary>
	/// Writes value.ToString(). Callers turn flags into 1 or 0 first, because bool.ToString gives
	/// "True", which GetInt cannot parse, so the flag would always load as its default.
	/// </summary>
	void SetValue<T>(string key, T value) {
		UpdateValue(key, value.ToString());
	}




	/// <summary>
	/// Copies old PlayerPrefs values into the table through the SetAndSave methods, and skips any
	/// key that was never set. For strings, the default passed to GetString acts as a marker for
	/// "absent", so a stored value equal to that marker is also skipped. For ints, -1 marks absent,
	/// so only values of 0 or more are copied.
	/// </summary>
	void MigrateSettings() {
		int value = -1;
		string strValue = string.Empty;

		strValue = PlayerPrefs.GetString("KEY_DFLT_TOP_LV_GNAME", "xxxxxxxxxx");
		if(strValue != "xxxxxxxxxx") {
			SetAndSaveKeyTopLvGrpName(strValue);
		}

		strValue = PlayerPrefs.GetString("KEY_DFLT_DATE_LABEL", "xxxxxxxxxx");
		if(strValue != "xxxxxxxxxx") {
			SetAndSaveKeyDfltDateLbl(strValue);
		}

		value = PlayerPrefs.GetInt("KEY_DFLT_ITEM_ICON_ID", -1);
		if(0 <= value) {
			SetAndSaveKeyDfltItemIconID(value);
		}

		value = PlayerPrefs.GetInt("KEY_DFLT_FLDR_ICON_ID", -1);
		if(0 <= value) {
			SetAndSaveKeyDfltFldrIconID(value);
		}

		strValue = PlayerPrefs.GetString("KEY_DFLT_NUMERATIVE", "xxxxxxxxxx");
		if(strValue != "xxxxxxxxxx") {
			SetAndSaveKeyDfltNumerative(strValue);
		}

		value = PlayerPrefs.GetInt("KEY_DFLT_FEW_OR_MORE", -1);
		if(0 <= value) {
			SetAndSaveKeyDfltFewerMore(value);
		}

		// Here 1 means on. Any other value of 0 or more, such as 0 or 2, is saved as false.
		value = PlayerPrefs.GetInt("KEY_DELETE_CONFIRM", -1);
		if(0 <= value) {
			SetAndSaveKeyDelConfirm(value == 1);
		}

		// The old keys stored hide flags, so the value is inverted. Old 0 saves display as true,
		// while old 1, or any other value of 0 or more, saves false.
		value = PlayerPrefs.GetInt("KEY_HIDE_GROUP_NAME", -1);
		if(0 <= value) {
			SetAndSaveKeyDispGroupName(value == 0);
		}

		value = PlayerPrefs.GetInt("KEY_HIDE_NUM_OF_ITEM", -1);
		if(0 <= value) {
			SetAndSaveKeyDispNumOfItem(value == 0);
		}

		value = PlayerPrefs.GetInt("KEY_HIDE_NUM_OF_WNAL", -1);
		if(0 <= value) {
			SetAndSaveKeyDispNumOfWnAl(value == 0);
		}

		value = PlayerPrefs.GetInt("KEY_HIDE_DATE_OF_WA", -1);
		if(0 <= value) {
			SetAndSaveKeyDispDateOfWA(value == 0);
		}

		value = PlayerPrefs.GetInt("KEY_HIDE_ITEM_NAME", -1);
		if(0 <= value) {
			SetAndSaveKeyDispItemName(value == 0);
		}

		value = PlayerPrefs.GetInt("KEY_HIDE_LIMIT_DATE", -1);
		if(0 <= value) {
			SetAndSaveKeyDispLimitDate(value == 0);
		}

		value = PlayerPrefs.GetInt("KEY_HIDE_NUM_OF_CUR", -1);
		if(0 <= value) {
			SetAndSaveKeyDispNumOfCur(value == 0);
		}

		value = PlayerPrefs.GetInt("KEY_HIDE_NUMERATIVE", -1);
		if(0 <= value) {
			SetAndSaveKeyDispNumerative(value == 0);
		}


		// These checks go back to normal polarity: only an old 1 saves true.
		value = PlayerPrefs.GetInt("KEY_CLEAR_DATE", -1);
		if(0 <= value) {
			SetAndSaveKeyClearDate(value == 1);
		}

		value = PlayerPrefs.GetInt("KEY_COPY_DATE", -1);
		if(0 <= value) {
			SetAndSaveKeyCopyDate(value == 1);
		}


		value = PlayerPrefs.GetInt("KEY_CHEK_DATE_ADV", -1);
		if(0 <= value) {
			SetAndSaveKeyChkDateAdv(value == 1);
		}

		value = PlayerPrefs.GetInt("KEY_CHEK_DATE_WARN", -1);
		if(0 <= value) {
			SetAndSaveKeyChkDateWarn(value == 1);
		}

		value = PlayerPrefs.GetInt("KEY_CHEK_NUM_ADV", -1);
		if(0 <= value) {
			SetAndSaveKeyChkNumAdv(value == 1);
		}

		value = PlayerPrefs.GetInt("KEY_CHEK_NUM_WARN", -1);
		if(0 <= value) {
			SetAndSaveKeyChkNumWarn(value == 1);
		}
	}


	/// <summary>
	/// Fills every property from the table, and nothing it computes is written back except the
	/// store review date. A flag with default 1 is on unless a non-1 value is stored. A flag with
	/// default 0 is off unless a 1 is stored.
	/// </summary>
	void LoadData() {
		IsImageFmtPNG = true;

		// The fallback text depends on the device language. It stays a fallback until
		// SetAndSaveKeyTopLvGrpName saves a value.
		topLevelGroupName = GetString(KeyTopLvGrpName, Application.systemLanguage == SystemLanguage.Japanese ? "うちメモ" : "My Inventory");
		defaultDateLabel = GetString(KeyDfltDateLbl, Application.systemLanguage == SystemLanguage.Japanese ? "賞味期限" : "Expiration date");
		defaultItemIconID = GetInt(KeyDfltItemIconID, 1002);
		defaultFolderIconID = GetInt(KeyDfltFldrIconID, 1014);
		defaultNumerative = GetString(KeyDfltNumerative, string.Empty);
		defaultFewerOrMore = GetInt(KeyDfltFewerMore, 0);// default:0, 未選択:1, 少なめ:2, 多め:3

		// Any stored int other than 1 reads as false, so a stored 2 reads as false.
		isDeleteConfirm = GetInt(KeyDelConfirm, 1) == 1;
		
		themeColorID = GetInt(KeyThemeColor, 0);

		iScreenLock = GetInt(KeyScreenLock, 0);
		passCode = GetInt(KeyPassCode, 0);

		lastListThumb = GetInt(KeyLastListThumb, 0);
		lastListThumbCheck = GetInt(KeyLastListThumbCK, 0);
		lastListThumbSearch = GetInt(KeyLastListThumbSC, 0);
		lastSortIndex = GetInt(KeyLastSortIndex, 0);
		lastSortIndexCheck = GetInt(KeyLastSortIndexCK, 0);
		lastSortIndexSearch = GetInt(KeyLastSortIndexSC, 0);

		isDispGroupName = GetInt(KeyDispGroupName, 1) == 1;
		isDispNumOfItem = GetInt(KeyDispNumOfItem, 1) == 1;
		isDispNumOfWnAl = GetInt(KeyDispNumOfWnAl, 1) == 1;
		isDispDateOfWA = GetInt(KeyDispDateOfWA, 1) == 1;
		isDispItemName = GetInt(KeyDispItemName, 1) == 1;
		isDispLimitDate = GetInt(KeyDispLimitDate, 1) == 1;
		isDispNumOfCur = GetInt(KeyDispNumOfCur, 1) == 1;
		isDispNumerative = GetInt(KeyDispNumerative, 1) == 1;
		isDispDateCapt = GetInt(KeyDispDateCapt, 0) == 1;
		isClearDate = GetInt(KeyClearDate, 0) == 1;
		isCopyDate = GetInt(KeyCopyDate, 0) == 1;
		isNewItemOrderHead = GetInt(KeyNewOrderHead, 0) == 1;

		//チェックボタン変更
		isChkDateAdv = GetInt(KeyChkDateAdv, 1) == 1;
		isChkDateWarn = GetInt(KeyChkDateWarn, 1) == 1;
		isChkNumAdv = GetInt(KeyChkNumAdv, 1) == 1;
		isChkNumWarn = GetInt(KeyChkNumWarn, 1) == 1;

		isIconBadge = GetInt(KeyIconBadge, 0) == 1;
		isNotification = GetInt(KeyNotification, 0) == 1;
		iNotificationTime = GetInt(KeyNotificationTM, 1200);

		//日付のフォーマット
		dateFmtYMDOrder = GetInt(KeyDateFmtYMDOrder, AppManager.IsJP ? 0 : 1);
		dateFmtDelimiter = GetString(KeyDateFmtDelimiter, "/");
		dateFmtZeroSuppres = GetInt(KeyDateFmtZeroSuppres, 1) == 1;

		//加算値
		decimalPoint = GetString(KeyDecimalPoint, ".");
		// Keeps only the first character. For example, a stored ".," loads as ".", and an empty
		// stored string stays empty. The shortened value is not saved back.
		if(1 < decimalPoint.Length) {
			decimalPoint = decimalPoint.Substring(0, 1);
		}

		//最後に選んだアイコン設定
		lastSelectedIconType = GetInt(KeyLastSelectedIconType, 0);
		lastSelectedSubInfo = GetInt(KeyLastSelectedSubInfo, 0);

		//共有フォーマット
		shareType = GetInt(KeyShareType, 0);
		
		//グリッド線設定
		isGridlineInListView = GetInt(KeyGridlineInListView, 0) == 1;
		isGridlineInGridView = GetInt(KeyGridlineInGridView, 0) == 1;
		isGridlineInIconView = GetInt(KeyGridlineInIconView, 0) == 1;

		//省エネモード(FPSの設定
		isEnergySavingMode = GetInt(KeyEnergySavingMode, 0) == 1;
		// Applied right after the flag loads, so the frame rate matches the stored mode from
		// startup.
		SetFrameRate();


		//最後選択した組織図の表示形状
		lastOrgIconShape = GetInt(KeyLastOrgIconShape, 0);

		//StoreReview
		storeReviewYMD = GetInt(KeyStoreReview, 0);
		// 0 means no date has been stored yet. The first load saves the date from
		// AppManager.GetNow2WeekPlusYYYYMMDD, so later loads keep that same date instead of moving
		// it forward.
		if(storeReviewYMD == 0) {
			int ymd = AppManager.Instance.GetNow2WeekPlusYYYYMMDD();
			Debug.Log("storeReviewYMD:" + ymd);
			SetAndSaveKeyStoreReview(ymd);
		}

		// Set last, so GetThemeColorID keeps returning 0 until every value above has loaded.
		isLoaded = true;
	}

	/// <summary>
	/// Returns 0 before LoadData finishes, which matches the default that LoadData uses for this
	/// key.
	/// </summary>
	public int GetThemeColorID() {
		if(isLoaded) {
			return themeColorID;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Uses 30 fps in energy saving mode and 60 fps otherwise. Both LoadData and
	/// SetAndSaveKeyEnergySavingMode call it, so a change takes effect at once.
	/// </summary>
	public void SetFrameRate() {
		if(isEnergySavingMode) {
			Application.targetFrameRate = 30;
		} else {
			Application.targetFrameRate = 60;
		}
	}

	/// <summary>
	/// Like every SetAndSave method, this updates the cached property first and then does one
	/// insert-or-replace write.
	/// </summary>
	public void SetAndSaveKeyTopLvGrpName(string val) {
		topLevelGroupName = val;
		SetValue<string>(KeyTopLvGrpName, topLevelGroupName);
	}
	public void SetAndSaveKeyDfltDateLbl(string val) {
		defaultDateLabel = val;
		SetValue<string>(KeyDfltDateLbl, defaultDateLabel );
	}
	public void SetAndSaveKeyDfltItemIconID(int val) {
		defaultItemIconID = val;
		SetValue<int>(KeyDfltItemIconID, defaultItemIconID );
	}
	public void SetAndSaveKeyDfltFldrIconID(int val) {
		defaultFolderIconID = val;
		SetValue<int>(KeyDfltFldrIconID, defaultFolderIconID );
	}
	public void SetAndSaveKeyDfltNumerative(string val) {
		defaultNumerative = val;
		SetValue<string>(KeyDfltNumerative, defaultNumerative );
	}
	public void SetAndSaveKeyDfltFewerMore(int val) {//default:0, 未選択:1, 少なめ:2, 多め:3
		defaultFewerOrMore = val;
		SetValue<int>(KeyDfltFewerMore, defaultFewerOrMore );
	}



	/// <summary>
	/// Saved as 1 or 0 so that GetInt(...) == 1 in LoadData reads it back the same way.
	/// </summary>
	public void SetAndSaveKeyDelConfirm(bool val) {
		isDeleteConfirm = val;
		SetValue<int>(KeyDelConfirm, isDeleteConfirm ? 1 : 0);
	}


	/// <summary>
	/// Together with GetThemeColorID, this is the only way to reach themeColorID.
	/// </summary>
	public void SetAndSaveKeyThemeColor(int val) {
		themeColorID = val;
		SetValue<int>(KeyThemeColor, themeColorID);
	}



	public void SetAndSaveKeyScreenLock(int val) {
		iScreenLock = val;
		SetValue<int>(KeyScreenLock, iScreenLock );
	}

	public void SetAndSaveKeyPassCode(int val) {
		passCode = val;
		SetValue<int>(KeyPassCode, passCode );
	}


	public void SetAndSaveKeyLastListThumb(int val) {
		lastListThumb = val;
		SetValue<int>(KeyLastListThumb, lastListThumb );
	}

	public void SetAndSaveKeyLastListThumbCK(int val) {
		lastListThumbCheck = val;
		SetValue<int>(KeyLastListThumbCK, lastListThumbCheck );
	}

	public void SetAndSaveKeyLastListThumbSC(int val) {
		lastListThumbSearch = val;
		SetValue<int>(KeyLastListThumbSC, lastListThumbSearch );
	}


	public void SetAndSaveKeyLastSortIndex(int val) {
		lastSortIndex = val;
		SetValue<int>(KeyLastSortIndex, lastSortIndex );
	}

	public void SetAndSaveKeyLastSortIndexCK(int val) {
		lastSortIndexCheck = val;
		SetValue<int>(KeyLastSortIndexCK, lastSortIndexCheck );
	}

	public void SetAndSaveKeyLastSortIndexSC(int val) {
		lastSortIndexSearch = val;
		SetValue<int>(KeyLastSortIndexSC, lastSortIndexSearch );
	}

	public void SetAndSaveKeyDispGroupName(bool val) {
		isDispGroupName = val;
		SetValue<int>(KeyDispGroupName, isDispGroupName ? 1 : 0);
	}

	public void SetAndSaveKeyDispNumOfItem(bool val) {
		isDispNumOfItem = val;
		SetValue<int>(KeyDispNumOfItem, isDispNumOfItem ? 1 : 0);
	}

	public void SetAndSaveKeyDispNumOfWnAl(bool val) {
		isDispNumOfWnAl = val;
		SetValue<int>(KeyDispNumOfWnAl, isDispNumOfWnAl ? 1 : 0);
	}

	public void SetAndSaveKeyDispDateOfWA(bool val) {
		isDispDateOfWA = val;
		SetValue<int>(KeyDispDateOfWA, isDispDateOfWA ? 1 : 0);
	}

	public void SetAndSaveKeyDispItemName(bool val) {
		isDispItemName = val;
		SetValue<int>(KeyDispItemName ,isDispItemName ? 1 : 0);
	}

	public void SetAndSaveKeyDispLimitDate(bool val) {
		isDispLimitDate = val;
		SetValue<int>(KeyDispLimitDate ,isDispLimitDate ? 1 : 0);
	}

	public void SetAndSaveKeyDispNumOfCur(bool val) {
		isDispNumOfCur = val;
		SetValue<int>(KeyDispNumOfCur, isDispNumOfCur ? 1 : 0);
	}

	public void SetAndSaveKeyDispNumerative(bool val) {
		isDispNumerative = val;
		SetValue<int>(KeyDispNumerative, isDispNumerative ? 1 : 0);
	}
	
	public void SetAndSaveKeyDispDateCapt(bool val) {
		isDispDateCapt = val;
		SetValue<int>(KeyDispDateCapt, isDispDateCapt ? 1 : 0);
	}

	public void SetAndSaveKeyClearDate(bool val) {
		isClearDate = val;
		SetValue<int>(KeyClearDate, isClearDate ? 1 : 0);
	}

	public void SetAndSaveKeyCopyDate(bool val) {
		isCopyDate = val;
		SetValue<int>(KeyCopyDate, isCopyDate ? 1 : 0);
	}

	public void SetAndSaveKeyNewOrderHead(bool val) {
		isNewItemOrderHead = val;
		SetValue<int>(KeyNewOrderHead, isNewItemOrderHead ? 1 : 0);
	}

	//チェックボタン変更
	public void SetAndSaveKeyChkDateAdv(bool val) {
		isChkDateAdv = val;
		SetValue<int>(KeyChkDateAdv, isChkDateAdv ? 1 : 0);
	}
	public void SetAndSaveKeyChkDateWarn(bool val) {
		isChkDateWarn = val;
		SetValue<int>(KeyChkDateWarn, isChkDateWarn ? 1 : 0);
	}
	public void SetAndSaveKeyChkNumAdv(bool val) {
		isChkNumAdv = val;
		SetValue<int>(KeyChkNumAdv, isChkNumAdv ? 1 : 0);
	}
	public void SetAndSaveKeyChkNumWarn(bool val) {
		isChkNumWarn = val;
		SetValue<int>(KeyChkNumWarn, isChkNumWarn ? 1 : 0);
	}


	public void SetAndSaveKeyIconBadge(bool val) {
		isIconBadge = val;
		SetValue<int>(KeyIconBadge, isIconBadge ? 1 : 0);
	}

	public void SetAndSaveKeyNotification(bool val) {
		isNotification = val;
		SetValue<int>(KeyNotification, isNotification ? 1 : 0);
	}

	public void SetAndSaveKeyNotificationTM(int val) {
		iNotificationTime = val;
		SetValue<int>(KeyNotificationTM, iNotificationTime);
	}




	public void SetAndSaveKeyDateFmtYMDOrder(int val) {
		dateFmtYMDOrder = val;
		SetValue<int>(KeyDateFmtYMDOrder, dateFmtYMDOrder);
	}

	public void SetAndSaveKeyDateFmtDelimiter(string val) {
		dateFmtDelimiter = val;
		SetValue<string>(KeyDateFmtDelimiter, dateFmtDelimiter);
	}

	public void SetAndSaveKeyDateFmtZeroSuppres(bool val) {
		dateFmtZeroSuppres = val;
		SetValue<int>(KeyDateFmtZeroSuppres, dateFmtZeroSuppres ? 1 : 0);
	}

	/// <summary>
	/// Saves the string in full. The cached value keeps every character until the next LoadData,
	/// which keeps only the first one. For example, saving "ab" reads back as "ab" now and as "a"
	/// after a reload.
	/// </summary>
	public void SetAndSaveKeyDecimalPoint(string val) {
		decimalPoint = val;
		SetValue<string>(KeyDecimalPoint, decimalPoint);
	}



	public void SetAndSaveKeyLastSelectedIconType(int val) {
		lastSelectedIconType = val;
		SetValue<int>(KeyLastSelectedIconType, lastSelectedIconType);
	}

	public void SetAndSaveKeyLastSelectedSubInfo(int val) {
		lastSelectedSubInfo = val;
		SetValue<int>(KeyLastSelectedSubInfo, lastSelectedSubInfo);
	}



	public void SetAndSaveKeyShareType(int val) {
		shareType = val;
		SetValue<int>(KeyShareType, shareType);
	}

	public void SetAndSaveKeyGridlineInListView(bool val) {
		isGridlineInListView = val;
		SetValue<int>(KeyGridlineInListView, isGridlineInListView ? 1 : 0);
	}
	public void SetAndSaveKeyGridlineInGridView(bool val) {
		isGridlineInGridView = val;
		SetValue<int>(KeyGridlineInGridView, isGridlineInGridView ? 1 : 0);
	}
	public void SetAndSaveKeyGridlineInIconView(bool val) {
		isGridlineInIconView = val;
		SetValue<int>(KeyGridlineInIconView, isGridlineInIconView ? 1 : 0);
	}


	public void SetAndSaveKeyStoreReview(int val) {
		storeReviewYMD = val;
		SetValue<int>(KeyStoreReview, storeReviewYMD);
	}


	/// <summary>
	/// Saves the flag and then reapplies the target frame rate.
	/// </summary>
	public void SetAndSaveKeyEnergySavingMode(bool val) {
		isEnergySavingMode = val;
		SetValue<int>(KeyEnergySavingMode, isEnergySavingMode ? 1 : 0);
		SetFrameRate();
	}

	public void SetAndSaveKeyLastOrgIconShape(int val) {
		lastOrgIconShape = val;
		SetValue<int>(KeyLastOrgIconShape, lastOrgIconShape);
	}

	/// <summary>
	/// Only writes the row. No property holds this value.
	/// </summary>
	public void SetAndSaveKeyMigrated(int val) {
		SetValue<int>(KeyMigrated, val);
	}


	/// <summary>
	/// Joins the set's ints with commas and no spaces, in the set's enumeration order. For example,
	/// {3, 7} may give "3,7". An empty set gives an empty string.
	/// </summary>
	public string GetCommaStringFromHashSetInt(HashSet<int> vals) {
		StringBuilder sb = new StringBuilder(string.Empty);
		foreach(int val in vals) {
			if(0 < sb.Length) {
				sb.Append(",");
			}
			sb.Append(val.ToString());
		}
		return sb.ToString();
	}
}
