/*
 * Keeps one persistent Unity object that owns all reads and writes to the app's SQLite inventory
 * database. It works through a SqliteDatabase wrapper, building a new wrapper in each method and
 * running parameterized SQL held in class constants. Items and groups share T_ITEMS and are linked
 * by ParentItemID, with 0 as the top level; histories, prices and memos point back through ItemID.
 * The row with ItemID 0, and any sub-rows with ItemID 0, act as scratch data for an item being
 * edited or not yet saved. ReloadTree must run before folder counts, group paths or group deletion
 * are used, because those read the in-memory dicTree it fills. A chain of coroutines copies an
 * older database file into this schema table by table, and the class also caches icon textures and
 * custom-icon filenames, seeds localized strings, formats YYYYMMDD dates and drives banner and
 * interstitial ads.
 */
using UnityEngine;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using System.IO;
using GoogleMobileAds.Api;
using System.Globalization;
/// <summary>
/// Every data method constructs its own SqliteDatabase on DBName instead of keeping one in a field.
/// The fields that persist between calls are the caches, dicTree, dicGroupPath, dicLocalStr and the
/// ad state, so callers must reload them after changing the rows they mirror.
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake; any later copy destroys its own GameObject, so other
    /// scripts always reach the surviving object through this property.
    /// </summary>
    public static DataManager Instance { get; private set;}

    /// <summary>
    /// Current database file, opened with the (name, false) constructor in every method outside
    /// migration.
    /// </summary>
    static public readonly string DBName ="mydata.db";
    /// <summary>
    /// Read only by the migration methods, opened with the (true, name) constructor when
    /// isOldDBInICloud is set and with (name, true) otherwise.
    /// </summary>
    static public readonly string OldDBName ="MyInventory.data";

    /// <summary>
    /// Batch size for migration: each coroutine reports progress and yields one frame after every
    /// 30 rows, and MigrateTblOrgIcons also pages its reads 30 rows at a time.
    /// </summary>
    const int ProgressCntEach = 30;
    /// <summary>
    /// Chooses which constructor form opens OldDBName; it must be set before
    /// CountTotalRowsMigrationTable and MigrateTblItems run, since every migration step reads it
    /// again.
    /// </summary>
    public bool isOldDBInICloud = false;
    /// <summary>
    /// NonSerialized keeps these public flags out of Unity's serialized scene data, so each run
    /// starts them at false whatever the inspector last held.
    /// </summary>
    [NonSerialized]
    public bool isResetSerchResult = false;
    [NonSerialized]
    public bool isDragSlideMoving = false;
    
    /// <summary>
    /// Mode 1 is SQLite's full auto-vacuum, which returns freed pages to the file on each commit.
    /// SQLite applies the mode only to a database that has no tables yet, which is why CreateTables
    /// runs it before any CREATE TABLE.
    /// </summary>
    const string SQL_PRAGMA_AUTO_VACUUM = "PRAGMA auto_vacuum = 1;";

    // テーブルを生成 存在しない場合のみ
    const string SQL_C_T_ITEMS = "CREATE TABLE IF NOT EXISTS T_ITEMS ("+
                            "ItemID" +" INTEGER PRIMARY KEY AUTOINCREMENT, "+
                            "ParentItemID" +" INTEGER, "+
                            "ItemOrder" +" INTEGER, "+
                            "ItemType" +" INTEGER, "+
                            "ItemName" +" TEXT, "+
                            "IconID" +" INTEGER, "+
                            "NumberOfPieces" +" INTEGER, "+
                            "AdvisoryNofPcs" +" INTEGER, "+
                            "WarningNofPcs" +" INTEGER, "+
                            "ModeOfAdvisory" +" INTEGER, "+
                            "ModeOfWarning" +" INTEGER, "+
                            "Numerative" +" TEXT, "+
                            "IncrDecr" +" INTEGER, "+
                            "DateLabel" +" TEXT, "+
                            "BaseDate" +" INTEGER, "+
                            "AdvisoryDate" +" INTEGER, "+
                            "WarningDate" +" INTEGER, "+
                            "RegistDate" +" INTEGER, "+
                            "RegistTime" +" INTEGER, "+
                            "ModifyDate" +" INTEGER, "+
                            "ModifyTime" +" INTEGER);";
    /// <summary>
    /// Memo rows belong to one item through ItemID; MemoOrder sorts them within that item, and the
    /// two dtime columns hold epoch seconds from STRFTIME('%s','now') that rank the subject and
    /// value suggestion lists.
    /// </summary>
    const string SQL_C_T_MEMOS = "CREATE TABLE IF NOT EXISTS T_MEMOS ("+
                            "MemoID" +" INTEGER PRIMARY KEY AUTOINCREMENT, "+
                            "ItemID" +" INTEGER, "+
                            "MemoOrder" +" INTEGER, "+
                            "MemoItemName" +" TEXT, "+
                            "MemoValue" +" TEXT, "+
                            "dtimeItemName" +" INTEGER, "+
                            "dtimeValue" +" INTEGER);";
    /// <summary>
    /// PriceValue is stored as TEXT exactly as entered, while dtimeStore holds epoch seconds that
    /// rank the store-name suggestion list.
    /// </summary>
    const string SQL_C_T_PRICES = "CREATE TABLE IF NOT EXISTS T_PRICES ("+
                            "PriceID" +" INTEGER PRIMARY KEY AUTOINCREMENT, "+
                            "ItemID" +" INTEGER, "+
                            "PriceOrder" +" INTEGER, "+
                            "PriceDate" +" INTEGER, "+
                            "PriceTime" +" INTEGER, "+
                            "PriceStore" +" TEXT, "+
                            "PriceValue" +" TEXT, "+
                            "dtimeStore" +" INTEGER);";
    /// <summary>
    /// Unlike T_ITEMS, which keeps quantities as integer hundredths, history rows keep the change
    /// and the resulting count as TEXT strings.
    /// </summary>
    const string SQL_C_T_HISTORIES = "CREATE TABLE IF NOT EXISTS T_HISTORIES ("+
                            "HistID" +" INTEGER PRIMARY KEY AUTOINCREMENT, "+
                            "ItemID" +" INTEGER, "+
                            "HistOrder" +" INTEGER, "+
                            "HistDate" +" INTEGER, "+
                            "HistTime" +" INTEGER, "+
                            "HistNote" +" TEXT, "+
                            "HistIncDec" +" TEXT, "+
                            "HistNofPcs" +" TEXT, "+
                            "dtimeNote" +" INTEGER);";
    /// <summary>
    /// Maps a custom IconID to a PNG filename in app storage; CreateTables seeds the AUTOINCREMENT
    /// counter so these IDs have seven digits, which is how GetIconTextureWithID tells them from
    /// preset IDs.
    /// </summary>
    const string SQL_C_T_ORG_ICONS = "CREATE TABLE IF NOT EXISTS T_ORG_ICONS ("+
                            "IconID" +" INTEGER PRIMARY KEY AUTOINCREMENT, "+
                            "ImageFileName" +" TEXT);";
    /// <summary>
    /// Free notes that belong to no item; TabMemoOrder ascending is the display order, and
    /// SQL_I_T_TABMEMOS_ROW gives each new row the smallest order.
    /// </summary>
    const string SQL_C_T_TABMEMOS = "CREATE TABLE IF NOT EXISTS T_TABMEMOS ("+
                            "TabMemoID" +" INTEGER PRIMARY KEY AUTOINCREMENT, "+
                            "TabMemoContents" +" TEXT, "+
                            "TabMemoOrder" +" INTEGER, "+
                            "ModifyDate" +" INTEGER, "+
                            "ModifyTime" +" INTEGER);";
    /// <summary>
    /// The suggestion tables are keyed by the text itself, so INSERT OR REPLACE on a value already
    /// present only refreshes its dtime instead of adding a duplicate row.
    /// </summary>
    const string SQL_C_T_HIST_NUMERATIVE = "CREATE TABLE IF NOT EXISTS T_HIST_NUMERATIVE ("+
                            "Numerative" +" TEXT PRIMARY KEY, "+
                            "dtime" +" INTEGER);";
    /// <summary>
    /// The column is spelled DateLavel in the schema, in every query and in the :p_DateLavel
    /// parameter; all of them must keep the same spelling for the statements to match.
    /// </summary>
    const string SQL_C_T_HIST_DATELABEL = "CREATE TABLE IF NOT EXISTS T_HIST_DATELABEL ("+
                            "DateLavel" +" TEXT PRIMARY KEY, "+
                            "dtime" +" INTEGER);";
    /// <summary>
    /// Recently used icons, one row per IconID; re-using an icon replaces its row with a new dtime.
    /// </summary>
    const string SQL_C_T_HIST_ICON = "CREATE TABLE IF NOT EXISTS T_HIST_ICON ("+
                            "IconID" +" INTEGER PRIMARY KEY, "+
                            "dtime" +" INTEGER);";

    // 退避用テーブルを生成 存在しない場合のみ
    const string SQL_C_T_MEMOS_TMP = "CREATE TABLE IF NOT EXISTS T_MEMOS_TMP ("+
                            "MemoID" +" INTEGER PRIMARY KEY, "+
                            "ItemID" +" INTEGER, "+
                            "MemoOrder" +" INTEGER, "+
                            "MemoItemName" +" TEXT, "+
                            "MemoValue" +" TEXT, "+
                            "dtimeItemName" +" INTEGER, "+
                            "dtimeValue" +" INTEGER);";
    /// <summary>
    /// The _TMP tables mirror the live ones but declare INTEGER PRIMARY KEY without AUTOINCREMENT,
    /// so INSERT ... SELECT * copies keep the original IDs and a revert writes rows back under the
    /// same IDs.
    /// </summary>
    const string SQL_C_T_PRICES_TMP = "CREATE TABLE IF NOT EXISTS T_PRICES_TMP ("+
                            "PriceID" +" INTEGER PRIMARY KEY, "+
                            "ItemID" +" INTEGER, "+
                            "PriceOrder" +" INTEGER, "+
                            "PriceDate" +" INTEGER, "+
                            "PriceTime" +" INTEGER, "+
                            "PriceStore" +" TEXT, "+
                            "PriceValue" +" TEXT, "+
                            "dtimeStore" +" INTEGER);";
    const string SQL_C_T_HISTORIES_TMP = "CREATE TABLE IF NOT EXISTS T_HISTORIES_TMP ("+
                            "HistID" +" INTEGER PRIMARY KEY, "+
                            "ItemID" +" INTEGER, "+
                            "HistOrder" +" INTEGER, "+
                            "HistDate" +" INTEGER, "+
                            "HistTime" +" INTEGER, "+
                            "HistNote" +" TEXT, "+
                            "HistIncDec" +" TEXT, "+
                            "HistNofPcs" +" TEXT, "+
                        "dtimeNote" +" INTEGER);";
    /// <summary>
    /// Key to display string, with odr giving the order in which InitLocalizeTable inserted the
    /// keys; GetListLocalString returns rows in that order.
    /// </summary>
    const string SQL_C_T_LOCALIZE = "CREATE TABLE IF NOT EXISTS T_LOCALIZE ("+
                            "key" +" TEXT PRIMARY KEY, "+
                            "value" +" TEXT, "+
                            "odr" +" INTEGER);";
    /// <summary>
    /// Item names typed by the user, keyed by the name so repeats only refresh dtime.
    /// </summary>
    const string SQL_C_T_HIST_ITEMNAME = "CREATE TABLE IF NOT EXISTS T_HIST_ITEMNAME ("+
                            "ItemName" +" TEXT PRIMARY KEY, "+
                            "dtime" +" INTEGER);";

    // T_ORG_ICONS.IconIDのAUTOINCREMENTの設定で７桁から始める
    const string SQL_CHECK_SEQ_ICON = "SELECT COUNT(name) AS CNT FROM sqlite_sequence WHERE name='T_ORG_ICONS';";
    /// <summary>
    /// Seeding sqlite_sequence at 999999 makes the next AUTOINCREMENT IconID 1000000, the first
    /// seven-digit value. The row is only written when SQL_CHECK_SEQ_ICON finds none, which on a
    /// fresh file means T_ORG_ICONS has never received a row.
    /// </summary>
    const string SQL_I_SEQ_ORG_ICONID = "INSERT INTO sqlite_sequence (name, seq) VALUES ('T_ORG_ICONS', 999999);";

    /// <summary>
    /// Migration inserts pass every primary key explicitly, so ItemIDs, ParentItemIDs, IconIDs and
    /// the sub-row ItemIDs from the old file keep pointing at each other after the copy.
    /// </summary>
    const string SQL_I_T_ITEMS_MIGRATION = "INSERT INTO T_ITEMS           (" +
                                     "ItemID" +", "+
                                     "ParentItemID" +", "+
                                     "ItemOrder" +", "+
                                     "ItemType" +", "+
                                     "ItemName" +", "+
                                     "IconID" +", "+
                                     "NumberOfPieces" +", "+
                                     "AdvisoryNofPcs" +", "+
                                     "WarningNofPcs" +", "+
                                     "ModeOfAdvisory" +", "+
                                     "ModeOfWarning" +", "+
                                     "Numerative" +", "+
                                     "IncrDecr" +", "+
                                     "DateLabel" +", "+
                                     "BaseDate" +", "+
                                     "AdvisoryDate" +", "+
                                     "WarningDate" +", "+
                                     "RegistDate" +", "+
                                     "RegistTime" +", "+
                                     "ModifyDate" +", "+
                                     "ModifyTime" +") VALUES (" +
                                               ":p_ItemID" +", "+
                                               ":p_ParentItemID" +", "+
                                               ":p_ItemOrder" +", "+
                                               ":p_ItemType" +", "+
                                               ":p_ItemName" +", "+
                                               ":p_IconID" +", "+
                                               ":p_NumberOfPieces" +", "+
                                               ":p_AdvisoryNofPcs" +", "+
                                               ":p_WarningNofPcs" +", "+
                                               ":p_ModeOfAdvisory" +", "+
                                               ":p_ModeOfWarning" +", "+
                                               ":p_Numerative" +", "+
                                               ":p_IncrDecr" +", "+
                                               ":p_DateLabel" +", "+
                                               ":p_BaseDate" +", "+
                                               ":p_AdvisoryDate" +", "+
                                               ":p_WarningDate" +", "+
                                               ":p_RegistDate" +", "+
                                               ":p_RegistTime" +", "+
                                               ":p_ModifyDate" +", "+
                                               ":p_ModifyTime" +");";
    const string SQL_I_T_MEMOS_MIGRATION = "INSERT INTO T_MEMOS           (" +
                                     "MemoID" +", "+
                                     "ItemID" +", "+
                                     "MemoOrder" +", "+
                                     "MemoItemName" +", "+
                                     "MemoValue" +", "+
                                     "dtimeItemName" +", "+
                                     "dtimeValue" +") VALUES (" +
                                               ":p_MemoID" +", "+
                                               ":p_ItemID" +", "+
                                               ":p_MemoOrder" +", "+
                                               ":p_MemoItemName" +", "+
                                               ":p_MemoValue" +", "+
                                               ":p_dtimeItemName" +", "+
                                               ":p_dtimeValue" +");";
    const string SQL_I_T_PRICES_MIGRATION = "INSERT INTO T_PRICES          (" +
                                     "PriceID" +", "+
                                     "ItemID" +", "+
                                     "PriceOrder" +", "+
                                     "PriceDate" +", "+
                                     "PriceTime" +", "+
                                     "PriceStore" +", "+
                                     "PriceValue" +", "+
                                     "dtimeStore" +") VALUES (" +
                                               ":p_PriceID" +", "+
                                               ":p_ItemID" +", "+
                                               ":p_PriceOrder" +", "+
                                               ":p_PriceDate" +", "+
                                               ":p_PriceTime" +", "+
                                               ":p_PriceStore" +", "+
                                               ":p_PriceValue" +", "+
                                               ":p_dtimeStore" +");";
    const string SQL_I_T_HISTORIES_MIGRATION = "INSERT INTO T_HISTORIES       (" +
                                     "HistID" +", "+
                                     "ItemID" +", "+
                                     "HistOrder" +", "+
                                     "HistDate" +", "+
                                     "HistTime" +", "+
                                     "HistNote" +", "+
                                     "HistIncDec" +", "+
                                     "HistNofPcs" +", "+
                                     "dtimeNote" +") VALUES (" +
                                               ":p_HistID" +", "+
                                               ":p_ItemID" +", "+
                                               ":p_HistOrder" +", "+
                                               ":p_HistDate" +", "+
                                               ":p_HistTime" +", "+
                                               ":p_HistNote" +", "+
                                               ":p_HistIncDec" +", "+
                                               ":p_HistNofPcs" +", "+
                                               ":p_dtimeNote" +");";
    const string SQL_I_T_ORG_ICONS_MIGRATION = "INSERT INTO T_ORG_ICONS       (" +
                                     "IconID" +", "+
                                     "ImageFileName) VALUES (" +
                                               ":p_IconID" +", "+
                                               ":p_ImageFileName);";
    const string SQL_I_T_TABMEMOS_MIGRATION = "INSERT INTO T_TABMEMOS        (" +
                                     "TabMemoID" +", "+
                                     "TabMemoContents" +", "+
                                     "TabMemoOrder" +", "+
                                     "ModifyDate" +", "+
                                     "ModifyTime" +") VALUES (" +
                                               ":p_TabMemoID" +", "+
                                               ":p_TabMemoContents" +", "+
                                               ":p_TabMemoOrder" +", "+
                                               ":p_ModifyDate" +", "+
                                               ":p_ModifyTime" +");";
    const string SQL_I_T_HIST_NUMERATIVE_MIGRATION = "INSERT INTO T_HIST_NUMERATIVE (" +
                                     "Numerative" +", "+
                                     "dtime) VALUES (" +
                                               ":p_Numerative" +", "+
                                               ":p_dtime);";
    const string SQL_I_T_HIST_DATELABEL_MIGRATION = "INSERT INTO T_HIST_DATELABEL  (" +
                                     "DateLavel" +", "+
                                     "dtime) VALUES (" +
                                               ":p_DateLavel" +", "+
                                               ":p_dtime);";
    const string SQL_I_T_HIST_ICON_MIGRATION = "INSERT INTO T_HIST_ICON       (" +
                                     "IconID" +", "+
                                     "dtime) VALUES (" +
                                               ":p_IconID" +", "+
                                               ":p_dtime);";
    // マイグレーション：旧データベースからRead : T_ITEMS
    const string SQLO_S_T_ITEMS_LIST = "SELECT "+
                        "ItemID" +", "+
                        "ParentItemID" +", "+
                        "ItemOrder" +", "+
                        "ItemType" +", "+
                        "ifnull(ItemName, '') AS ItemName, "+
                        "IconID" +", "+
                        "ifnull(NumberOfPieces, 0.0) AS NumberOfPieces, "+
                        "ifnull(AdvisoryNofPcs, 0.0) AS AdvisoryNofPcs, "+
                        "ifnull(WarningNofPcs, 0.0) AS WarningNofPcs, "+
                        "ifnull(ModeOfWarning, 0) AS ModeOfWarning, "+
                        "ifnull(Numerative, '') AS Numerative, "+
                        "ifnull(DateLabel, '') AS DateLabel, "+
                        "ifnull(BaseDate, 0) AS BaseDate, "+
                        "ifnull(AdvisoryDate, 0) AS AdvisoryDate, "+
                        "ifnull(WarningDate, 0) AS WarningDate, "+
                        "RegistDate" +", "+
                        "RegistTime" +", "+
                        "ModifyDate" +", "+
                        "ModifyTime" +" "+
                        "FROM T_ITEMS ORDER BY ItemID ASC;";
    /// <summary>
    /// ifnull turns NULL text into '' so the (string) casts in MigrateTblMemos do not meet DBNull;
    /// ORDER BY the ID copies rows in their original key order.
    /// </summary>
    const string SQLO_S_T_MEMOS_LIST = "SELECT " +
                                     "MemoID" +", "+
                                     "ItemID" +", "+
                                     "MemoOrder" +", "+
                                    "ifnull(MemoItemName, '') AS MemoItemName, "+
                                    "ifnull(MemoValue, '') AS MemoValue, "+
                                    "dtimeItemName, "+
                                    "dtimeValue "+
                                    "FROM T_MEMOS ORDER BY MemoID ASC;";
    const string SQLO_S_T_PRICES_LIST = "SELECT " +
                                    "PriceID" +", "+
                                    "ItemID" +", "+
                                    "PriceOrder" +", "+
                                    "ifnull(PriceDate, 0) AS PriceDate , "+
                                    "ifnull(PriceTime, 0) AS PriceTime, "+
                                    "ifnull(PriceStore, '') AS PriceStore, " +
                                    "ifnull(PriceValue, '') AS PriceValue, "+
                                    "dtimeStore "+
                                    "FROM T_PRICES ORDER BY PriceID ASC;";
    const string SQLO_S_T_HISTORIES_LIST = "SELECT " +
                                    "HistID" +", "+
                                    "ItemID" +", "+
                                    "HistOrder" +", "+
                                    "ifnull(HistDate, 0) AS HistDate, "+
                                    "ifnull(HistTime, 0) AS HistTime, "+
                                    "ifnull(HistNote, '') AS HistNote, " +
                                    "ifnull(HistIncDec, '') AS HistIncDec, " +
                                    "ifnull(HistNofPcs, '') AS HistNofPcs, "+
                                    "dtimeNote "+
                                    "FROM T_HISTORIES ORDER BY HistID ASC;";
    /// <summary>
    /// Icons are fetched in pages of :p_limitCnt rows starting at :p_limitOffset, and the ImageBin
    /// blob is turned into PNG files instead of being copied as a column.
    /// </summary>
    const string SQLO_S_T_ORG_ICONS_LIST = "SELECT "+
                                            "IconID, "+
                                            "ImageBin, " +
                                            "ImageSize "+
                                            "FROM T_ORG_ICONS ORDER BY IconID ASC "+
                                            "Limit :p_limitOffset, :p_limitCnt;";
    /// <summary>
    /// Newest modification first; MigrateTblTabmemos numbers rows 0, 1, 2 in this order, so under
    /// TabMemoOrder ascending the most recently modified note shows first.
    /// </summary>
    const string SQLO_S_T_TABMEMOS_LIST = "SELECT "+
                            "TabMemoID" +", "+
                            "ifnull(TabMemoContents, '') AS TabMemoContents, "+
                            "ModifyDate, "+
                            "ModifyTime "+
                            "FROM T_TABMEMOS ORDER BY ModifyDate DESC, ModifyTime DESC, TabMemoID ASC;";
    const string SQLO_S_T_HIST_NUMERATIVE_LIST = "SELECT "+
                            "ifnull(Numerative, '') AS Numerative, "+
                            "dtime "+
                            "FROM T_HIST_NUMERATIVE ORDER BY dtime ASC;";
    const string SQLO_S_T_HIST_DATELABEL_LIST = "SELECT "+
                            "ifnull(DateLavel, '') AS DateLavel, "+
                            "dtime "+
                            "FROM T_HIST_DATELABEL ORDER BY dtime ASC;";
    const string SQLO_S_T_HIST_ICON_LIST = "SELECT "+
                        "IconID" +", "+
                        "dtime "+
                        "FROM T_HIST_ICON ORDER BY dtime ASC;";

    // リストに表示するアイテムを取得
    const string SQL_SELECT_ITEM_LIST = "SELECT ItemID, ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate FROM T_ITEMS WHERE ParentItemID = :p_ParentItemID ORDER BY ItemOrder ASC;";
    /// <summary>
    /// ItemType DESC puts type-1 rows (the folder type in SQL_S_FOLDER_TREE and the join queries)
    /// ahead of type-0 rows, and ReloadTree relies on every folder being in dicTree before an item
    /// that names it as parent is read.
    /// </summary>
    const string SQL_S_ALLITEM_CNT = "SELECT ItemID, ParentItemID, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory,ModeOfWarning, AdvisoryDate, WarningDate FROM T_ITEMS ORDER BY ItemType DESC, ParentItemID ASC, ItemID ASC;";
    /// <summary>
    /// Only folder rows, ordered by parent and then ItemOrder, so GetListFolderTree adds each
    /// folder's children to its dictionary in display order.
    /// </summary>
    const string SQL_S_FOLDER_TREE = "SELECT ItemID, ParentItemID, ItemName, IconID FROM T_ITEMS WHERE ItemType=1 ORDER BY ParentItemID ASC, ItemOrder ASC;";
    /// <summary>
    /// TI holds real items (type 0, ID above 0) and TG holds every folder plus a constant row (0,
    /// -1, -1) standing for the top level. The inner join keeps only items whose parent is the top
    /// level or an existing folder, and the ORDER BY groups them by folder position: top-level
    /// items first because that row's ParentItemID is -1, then folders by parent and ItemOrder,
    /// then items by their own ItemOrder.
    /// </summary>
    const string SQL_S_ALLITEM_CHECK = "SELECT "+
                            "TI.ItemID AS ItemID, "+
                            "TI.ParentItemID AS ParentItemID, "+
                            "TI.ItemOrder AS ItemOrder, "+
                            "TI.ItemType AS ItemType, "+
                            "TI.ItemName AS ItemName, "+
                            "TI.IconID AS IconID, "+
                            "TI.NumberOfPieces AS NumberOfPieces, "+
                            "TI.AdvisoryNofPcs AS AdvisoryNofPcs, "+
                            "TI.WarningNofPcs AS WarningNofPcs, "+
                            "TI.ModeOfAdvisory AS ModeOfAdvisory, "+
                            "TI.ModeOfWarning AS ModeOfWarning, "+
                            "TI.Numerative AS Numerative, "+
                            "TI.IncrDecr AS IncrDecr, "+
                            "TI.DateLabel AS DateLabel, "+
                            "TI.BaseDate AS BaseDate, "+
                            "TI.AdvisoryDate AS AdvisoryDate, "+
                            "TI.WarningDate AS WarningDate "+
                        "FROM "+
                            "(SELECT * FROM T_ITEMS WHERE ItemType = 0 AND ItemID > 0) AS TI "+
                            "INNER JOIN "+
                            "(SELECT ItemID, ParentItemID, ItemOrder FROM T_ITEMS WHERE ItemType = 1 "+
                            "UNION "+
                            "SELECT 0, -1, -1) AS TG " +
                            "ON TI.ParentItemID = TG.ItemID " +
                            "ORDER BY TG.ParentItemID ASC, TG.ItemOrder ASC, TI.ItemOrder ASC;";
    /// <summary>
    /// SQLSearchOptionReplace swaps this token for a string of AND fragments, which lands inside
    /// the TI subquery of SQL_S_SEARCH, so the filters apply to items before the same folder join
    /// and ordering used by SQL_S_ALLITEM_CHECK.
    /// </summary>
    const string REP_COND = "{REP_COND}";
    const string SQL_S_SEARCH = "SELECT "+
                            "TI.ItemID AS ItemID, "+
                            "TI.ParentItemID AS ParentItemID, "+
                            "TI.ItemOrder AS ItemOrder, "+
                            "TI.ItemType AS ItemType, "+
                            "TI.ItemName AS ItemName, "+
                            "TI.IconID AS IconID, "+
                            "TI.NumberOfPieces AS NumberOfPieces, "+
                            "TI.AdvisoryNofPcs AS AdvisoryNofPcs, "+
                            "TI.WarningNofPcs AS WarningNofPcs, "+
                            "TI.ModeOfAdvisory AS ModeOfAdvisory, "+
                            "TI.ModeOfWarning AS ModeOfWarning, "+
                            "TI.Numerative AS Numerative, "+
                            "TI.IncrDecr AS IncrDecr, "+
                            "TI.DateLabel AS DateLabel, "+
                            "TI.BaseDate AS BaseDate, "+
                            "TI.AdvisoryDate AS AdvisoryDate, "+
                            "TI.WarningDate AS WarningDate "+
                        "FROM "+
                            "(SELECT * FROM T_ITEMS WHERE ItemType = 0 AND ItemID > 0 "+ REP_COND +") AS TI "+
                            "INNER JOIN "+
                            "(SELECT ItemID, ParentItemID, ItemOrder FROM T_ITEMS WHERE ItemType = 1 "+
                            "UNION "+
                            "SELECT 0, -1, -1) AS TG " +
                            "ON TI.ParentItemID = TG.ItemID " +
                            "ORDER BY TG.ParentItemID ASC, TG.ItemOrder ASC, TI.ItemOrder ASC;";
    /// <summary>
    /// Each LIKE fragment declares '$' as the escape character, matching ReplaceSQLLikeWord, which
    /// doubles '$' and prefixes '%' and '_' with it.
    /// </summary>
    const string REP_NAME = " AND ItemName LIKE :p_ItemName ESCAPE '$'";
    const string REP_DT_FM = " AND :p_BaseDate_From <= BaseDate";
    /// <summary>
    /// The upper date bound also requires BaseDate != 0, because an unset date stored as 0 would
    /// pass any upper bound; REP_DT_NO selects exactly those unset rows instead.
    /// </summary>
    const string REP_DT_TO = " AND BaseDate != 0 AND BaseDate <= :p_BaseDate_To";
    const string REP_DT_NO = " AND BaseDate = 0";
    /// <summary>
    /// NumberOfPieces is stored in hundredths, so the bound parameters are converted with
    /// GetValueInt100FromDecimal before binding; a bound of 2.5 is compared as 250.
    /// </summary>
    const string REP_NUM_FM = " AND :p_NumberOfPieces_From <= NumberOfPieces";
    const string REP_NUM_TO = " AND NumberOfPieces <= :p_NumberOfPieces_To";
    /// <summary>
    /// Store and memo filters test ItemID against subqueries, so a single matching price or memo
    /// row is enough to include the item, and an item with several matches still appears once.
    /// </summary>
    const string REP_STORE = " AND ItemID IN (SELECT ItemID FROM T_PRICES WHERE PriceStore LIKE :p_PriceStore ESCAPE '$') ";
    const string REP_MEMO = " AND ItemID IN (SELECT ItemID FROM T_MEMOS WHERE MemoItemName LIKE :p_Memo ESCAPE '$' OR MemoValue LIKE :p_Memo ESCAPE '$') ";
    /// <summary>
    /// ModifyDate holds YYYYMMDD integers, so plain numeric comparison orders dates correctly.
    /// </summary>
    const string REP_UDT_FM = " AND :p_ModifyDate_From <= ModifyDate";
    const string REP_UDT_TO = " AND ModifyDate <= :p_ModifyDate_To";

    /// <summary>
    /// MAX and MIN over no rows return NULL, which GetMaxOrderRootGroup and GetMinOrderRootGroup
    /// turn into their fallback values.
    /// </summary>
    const string SQL_S_MAX_ORDER_ROOT = "SELECT MAX(ItemOrder) MaxItemOrder FROM T_ITEMS WHERE ParentItemID = 0;";
    const string SQL_S_MIN_ORDER_ROOT = "SELECT MIN(ItemOrder) MinItemOrder FROM T_ITEMS WHERE ParentItemID = 0;";

    // 指定アイテムを１行取得
    const string SQL_S_T_ITEMS_ROW = "SELECT * FROM T_ITEMS WHERE ItemID = :p_ItemID;";
    // アイテムの新規登録
    const string SQL_I_T_ITEMS = "INSERT INTO T_ITEMS (ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate, RegistDate, RegistTime, ModifyDate, ModifyTime) VALUES (:p_ParentItemID, :p_ItemOrder, :p_ItemType, :p_ItemName, :p_IconID, :p_NumberOfPieces, :p_AdvisoryNofPcs, :p_WarningNofPcs, :p_ModeOfAdvisory, :p_ModeOfWarning, :p_Numerative, :p_IncrDecr, :p_DateLabel, :p_BaseDate, :p_AdvisoryDate, :p_WarningDate, :p_RegistDate, :p_RegistTime, :p_ModifyDate, :p_ModifyTime);";
    // アイテムの新規登録後の最終ID参照
    const string SQL_S_MAX_ITEMID = "SELECT MAX(ItemID) AS ItemID FROM T_ITEMS;";

    // 編集用データセット
    // T_ITEMS ダブり替え
    const string SQL_CHECK_ITEM = "SELECT count(ItemID) CNT FROM T_ITEMS WHERE ItemID=:p_ItemID;";
    /// <summary>
    /// Copies the item being edited into ItemID 0 with every other column unchanged; OR REPLACE
    /// overwrites whatever scratch copy a previous edit left there.
    /// </summary>
    const string SQL_IS_T_ITEMS_DUPLI = "INSERT OR REPLACE INTO T_ITEMS (ItemID, ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate, RegistDate, RegistTime, ModifyDate, ModifyTime) SELECT 0 AS ItemID, ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate, RegistDate, RegistTime, ModifyDate, ModifyTime FROM T_ITEMS WHERE ItemID = :p_ItemID;";
    /// <summary>
    /// The reverse of SQL_IS_T_ITEMS_DUPLI: row 0 is written back over :p_ItemID, restoring every
    /// column, while row 0 itself stays in place.
    /// </summary>
    const string SQL_IS_T_ITEMS_REVERT = "INSERT OR REPLACE INTO T_ITEMS (ItemID, ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate, RegistDate, RegistTime, ModifyDate, ModifyTime) SELECT :p_ItemID AS ItemID, ParentItemID, ItemOrder, ItemType, ItemName, IconID, NumberOfPieces, AdvisoryNofPcs, WarningNofPcs, ModeOfAdvisory, ModeOfWarning, Numerative, IncrDecr, DateLabel, BaseDate, AdvisoryDate, WarningDate, RegistDate, RegistTime, ModifyDate, ModifyTime FROM T_ITEMS WHERE ItemID = 0";
    // アイテム名の更新
    const string SQL_U_T_ITEMS_ITEMNAME = "UPDATE T_ITEMS SET ItemName = :p_ItemName, ModifyDate = :p_ModifyDate, ModifyTime = :p_ModifyTime WHERE ItemID = :p_ItemID;";
    // 日付ラベルと基準日と注意日と警告日の更新
    const string SQL_U_T_ITEMS_DATEVALS = "UPDATE T_ITEMS SET DateLabel = :p_DateLabel, BaseDate = :p_BaseDate, AdvisoryDate = :p_AdvisoryDate, WarningDate = :p_WarningDate, ModifyDate = :p_ModifyDate, ModifyTime = :p_ModifyTime WHERE ItemID = :p_ItemID;";
    // 現在値と助数詞と増減値
    const string SQL_U_T_ITEMS_CURRENT = "UPDATE T_ITEMS SET NumberOfPieces = :p_NumberOfPieces, Numerative = :p_Numerative, IncrDecr = :p_IncrDecr, ModifyDate = :p_ModifyDate, ModifyTime = :p_ModifyTime WHERE ItemID = :p_ItemID;";
    // 注意と警告
    const string SQL_U_T_ITEMS_ADV = "UPDATE T_ITEMS SET AdvisoryNofPcs = :p_AdvisoryNofPcs, ModeOfAdvisory = :p_ModeOfAdvisory, ModifyDate = :p_ModifyDate, ModifyTime = :p_ModifyTime WHERE ItemID = :p_ItemID;";
    /// <summary>
    /// Each partial update also writes ModifyDate and ModifyTime from the model, so callers must
    /// set those model fields before calling the matching Update method.
    /// </summary>
    const string SQL_U_T_ITEMS_WARN = "UPDATE T_ITEMS SET WarningNofPcs  = :p_WarningNofPcs,  ModeOfWarning  = :p_ModeOfWarning, ModifyDate = :p_ModifyDate, ModifyTime = :p_ModifyTime  WHERE ItemID = :p_ItemID;";
    // アイテム名、所属フォルダ、アイコンの更新
    const string SQL_U_T_ITEMS_EDIT = "UPDATE T_ITEMS SET ItemName  = :p_ItemName,  ParentItemID  = :p_ParentItemID, IconID = :p_IconID, ModifyDate = :p_ModifyDate, ModifyTime = :p_ModifyTime  WHERE ItemID = :p_ItemID;";

    // 指定アイテムの削除
    const string SQL_D_T_ITEMS_ROW   = "DELETE FROM T_ITEMS WHERE ItemID = :p_ItemID;";

    // アイテムの並び順移動
    const string SQL_U_T_ITEMS_ORDER = "UPDATE T_ITEMS SET ItemOrder  = :p_ItemOrder WHERE ItemID = :p_ItemID;";

    // フォルダ移動時の並び順仮設定
    const string SQL_UPD_CHG_FOLDER = "UPDATE T_ITEMS SET ItemOrder={MIN_MAX_ORDER} FROM T_ITEMS WHERE ParentItemID=:p_ParentItemID), 0) WHERE ItemID=:p_ItemID;";
    /// <summary>
    /// SQL_UPD_CHG_FOLDER is incomplete on purpose: replacing this token with REP_MINMAX_ORDER_MIN
    /// or REP_MINMAX_ORDER_MAX yields a full COALESCE((SELECT MIN(ItemOrder)-1 ... ), 0) or
    /// COALESCE((SELECT MAX(ItemOrder)+1 ... ), 0), falling back to 0 when the target group has no
    /// rows.
    /// </summary>
    const string REP_MINMAX_ORDER = "{MIN_MAX_ORDER}";
    const string REP_MINMAX_ORDER_MIN = "COALESCE((SELECT MIN(ItemOrder)-1";
    const string REP_MINMAX_ORDER_MAX = "COALESCE((SELECT MAX(ItemOrder)+1";

    // 複数アイテムの削除
    const string SQL_D_T_ITEMS_MULTI   = "DELETE FROM T_ITEMS WHERE ItemID IN ({ItemIDs});";
    /// <summary>
    /// Replaced with the output of CommaString, a comma list of int IDs spliced into the SQL text
    /// rather than bound as parameters.
    /// </summary>
    const string REP_ITEMIDS = "{ItemIDs}";
    // 履歴リストの表示用
    const string SQL_SELECT_HIST_LIST = "SELECT HistID, ItemID, HistOrder, HistDate, HistTime, HistNote, HistIncDec, HistNofPcs FROM T_HISTORIES WHERE ItemID=:p_ItemID ORDER BY HistOrder DESC {LIMIT};";
    /// <summary>
    /// Insert methods read the new row's ID back with MAX of the key, which relies on AUTOINCREMENT
    /// handing out increasing IDs.
    /// </summary>
    const string SQL_MAX_HISTID = "SELECT MAX(HistID) AS HistID FROM T_HISTORIES;";
    const string REP_LIMIT = "{LIMIT}";
    /// <summary>
    /// {LIMIT} in the select-list statements becomes this clause with a count, or an empty string
    /// for an unlimited read.
    /// </summary>
    const string REP_LIMIT_N = "LIMIT {0}";
    // 履歴を登録
    const string SQL_INSERT_HIST = "INSERT INTO T_HISTORIES (ItemID, HistOrder, HistDate, HistTime, HistNote, HistIncDec, HistNofPcs, dtimeNote) VALUES (:p_ItemID, (SELECT COALESCE(MAX(HistOrder)+1, 0) FROM T_HISTORIES WHERE ItemID=:p_ItemID), :p_HistDate, :p_HistTime, :p_HistNote, :p_HistIncDec, :p_HistNofPcs, STRFTIME('%s', 'now'));";
    // 履歴の日付時刻と備考と現在値を更新
    const string SQL_UPDATE_HIST_1 = "UPDATE T_HISTORIES SET HistDate=:p_HistDate, HistTime=:p_HistTime, HistNote=:p_HistNote, HistIncDec=:p_HistIncDec, HistNofPcs=:p_HistNofPcs, dtimeNote=STRFTIME('%s', 'now') WHERE HistID=:p_HistID;";
    /// <summary>
    /// Variant _1 also stamps dtimeNote with the current time, moving the note up the suggestion
    /// list; _2 leaves it, so edits that do not touch the note keep its rank.
    /// </summary>
    const string SQL_UPDATE_HIST_2 = "UPDATE T_HISTORIES SET HistDate=:p_HistDate, HistTime=:p_HistTime, HistNote=:p_HistNote, HistIncDec=:p_HistIncDec, HistNofPcs=:p_HistNofPcs WHERE HistID=:p_HistID;";
    // 履歴の並び順を変更
    const string SQL_UPDATEHIST_ODR = "UPDATE T_HISTORIES SET HistOrder=:p_HistOrder WHERE HistID=:p_HistID;";
    // 履歴削除
    const string SQL_DEL_HIST_BY_ITID = "DELETE FROM T_HISTORIES WHERE ItemID=:p_ItemID;";
    const string SQL_DEL_HIST_BY_ID = "DELETE FROM T_HISTORIES WHERE HistID=:p_HistID;";
    // 指定履歴を１行表示する
    const string SQL_S_HIST_BY_ID = "SELECT HistID, ItemID, HistOrder, HistDate, HistTime, HistNote, HistIncDec, HistNofPcs FROM T_HISTORIES WHERE HistID=:p_HistID;";
    // 指定ItemID履歴テーブルを退避用テーブルに登録,(退避用を全削除した後に記録する)
    const string SQL_I_HISTTMP_BY_ITID = "INSERT INTO T_HISTORIES_TMP SELECT * FROM T_HISTORIES WHERE ItemID=:p_ItemID;";
    /// <summary>
    /// Restores the item's saved history rows under their original HistIDs; RevertHistories deletes
    /// the live rows first, so rows added during the edit disappear rather than survive next to the
    /// restored ones.
    /// </summary>
    const string SQL_IS_T_HIST_REVERT = "INSERT OR REPLACE INTO T_HISTORIES SELECT * FROM T_HISTORIES_TMP WHERE ItemID = :p_ItemID;";
    // 履歴の退避用テーブルから対象アイテムの履歴を削除
    const string SQL_D_T_HIST_TMP_ALL = "DELETE FROM T_HISTORIES_TMP;";
    // 不整合な履歴を削除
    const string SQL_DEL_HIST_NOTIN_ITEM = "DELETE FROM T_HISTORIES WHERE ItemID NOT IN (SELECT ItemID FROM T_ITEMS);";
    // 履歴備考リスト
    const string SQL_S_HIST_NOTES_LST = "SELECT DISTINCT HistNote FROM T_HISTORIES WHERE HistNote!='' ORDER BY dtimeNote DESC LIMIT 50;";
    // 履歴削除 (アイテム削除時)
    const string SQL_D_HIST_MULTI = "DELETE FROM T_HISTORIES WHERE ItemID IN ({ItemIDs});";
    // ItemIDが 0 の履歴レコードに新規アイテムのItemIDを紐づけ
    const string SQL_U_HIST_ITEMID_0_NEW = "UPDATE T_HISTORIES SET ItemID = :p_ItemID WHERE ItemID = 0;";

    // 価格リストの表示用
    const string SQL_SELECT_PRICE_LIST = "SELECT PriceID, ItemID, PriceOrder, PriceDate, PriceTime, PriceStore, PriceValue FROM T_PRICES WHERE ItemID=:p_ItemID ORDER BY PriceOrder DESC {LIMIT};";
    const string SQL_MAX_PRICEID = "SELECT MAX(PriceID) AS PriceID FROM T_PRICES;";
    // 価格を登録
    const string SQL_INSERT_PRICE = "INSERT INTO T_PRICES (ItemID, PriceOrder, PriceDate, PriceTime, PriceStore, PriceValue, dtimeStore) VALUES (:p_ItemID, (SELECT COALESCE(MAX(PriceOrder)+1, 0) FROM T_PRICES WHERE ItemID=:p_ItemID), :p_PriceDate, :p_PriceTime, :p_PriceStore, :p_PriceValue, STRFTIME('%s', 'now'));";
    // 価格の日付時刻と店名と価格値を更新
    const string SQL_UPDATE_PRICE_1 = "UPDATE T_PRICES SET PriceDate=:p_PriceDate, PriceTime=:p_PriceTime, PriceStore=:p_PriceStore, PriceValue=:p_PriceValue, dtimeStore=STRFTIME('%s', 'now') WHERE PriceID=:p_PriceID;";
    /// <summary>
    /// As with histories, _1 refreshes dtimeStore so an edited store name rises in the store
    /// suggestions, and _2 leaves the timestamp alone.
    /// </summary>
    const string SQL_UPDATE_PRICE_2 = "UPDATE T_PRICES SET PriceDate=:p_PriceDate, PriceTime=:p_PriceTime, PriceStore=:p_PriceStore, PriceValue=:p_PriceValue WHERE PriceID=:p_PriceID;";
    // 価格の並び順を変更
    const string SQL_UPDATEPRICE_ODR = "UPDATE T_PRICES SET PriceOrder=:p_PriceOrder WHERE PriceID=:p_PriceID;";
    // 価格削除
    const string SQL_DEL_PRICE_BY_ITID = "DELETE FROM T_PRICES WHERE ItemID=:p_ItemID;";
    const string SQL_DEL_PRICE_BY_ID = "DELETE FROM T_PRICES WHERE PriceID=:p_PriceID;";
    // 指定価格を１行表示する
    const string SQL_S_PRICE_BY_ID = "SELECT PriceID, ItemID, PriceOrder, PriceDate, PriceTime, PriceStore, PriceValue FROM T_PRICES WHERE PriceID=:p_PriceID;";
    // 指定ItemID前回テーブルを退避用テーブルに登録,(退避用を全削除した後に記録する)
    const string SQL_I_PRICETMP_BY_ITID = "INSERT INTO T_PRICES_TMP SELECT * FROM T_PRICES WHERE ItemID=:p_ItemID;";
    /// <summary>
    /// Restore from the snapshot taken by PrepareDataEditItemForRevert; only that item's rows are
    /// in T_PRICES_TMP, because the preparation empties the table first.
    /// </summary>
    const string SQL_IS_T_PRICE_REVERT = "INSERT OR REPLACE INTO T_PRICES SELECT * FROM T_PRICES_TMP WHERE ItemID = :p_ItemID;";
    // 価格の退避用テーブルから対象アイテムの前回データを削除
    const string SQL_D_T_PRICE_TMP_ALL = "DELETE FROM T_PRICES_TMP;";
    // 不整合な価格を削除
    const string SQL_DEL_PRICE_NOTIN_ITEM = "DELETE FROM T_PRICES WHERE ItemID NOT IN (SELECT ItemID FROM T_ITEMS);";
    // 価格備考リスト
    const string SQL_S_PRICE_NOTES_LST = "SELECT DISTINCT PriceStore FROM T_PRICES WHERE PriceStore!='' ORDER BY dtimeStore DESC LIMIT 50;";
    // 価格削除 (アイテム削除時)
    const string SQL_D_PRICE_MULTI = "DELETE FROM T_PRICES WHERE ItemID IN ({ItemIDs});";
    // ItemIDが 0 の価格レコードに新規アイテムのItemIDを紐づけ
    const string SQL_U_PRICE_ITEMID_0_NEW = "UPDATE T_PRICES SET ItemID = :p_ItemID WHERE ItemID = 0;";

    // メモリストの表示用
    const string SQL_SELECT_MEMO_LIST = "SELECT MemoID, ItemID, MemoOrder, MemoItemName, MemoValue FROM T_MEMOS WHERE ItemID=:p_ItemID ORDER BY MemoOrder DESC {LIMIT};";
    const string SQL_MAX_MEMOID = "SELECT MAX(MemoID) AS MemoID FROM T_MEMOS;";
    // メモを登録
    const string SQL_INSERT_MEMO = "INSERT INTO T_MEMOS (ItemID, MemoOrder, MemoItemName, MemoValue, dtimeItemName, dtimeValue) VALUES (:p_ItemID, (SELECT COALESCE(MAX(MemoOrder)+1, 0) FROM T_MEMOS WHERE ItemID=:p_ItemID), :p_MemoItemName, :p_MemoValue, STRFTIME('%s', 'now'), STRFTIME('%s', 'now'));";
    // メモの項目名と内容を更新
    const string SQL_UPDATE_MEMO_1 = "UPDATE T_MEMOS SET MemoItemName=:p_MemoItemName, MemoValue=:p_MemoValue, dtimeItemName=STRFTIME('%s', 'now') WHERE MemoID=:p_MemoID;";
    /// <summary>
    /// The four memo updates differ only in which timestamps they stamp: _1 the subject time, _2
    /// the value time, _3 both and _4 neither, chosen in UpdateMemo from the model's flags.
    /// </summary>
    const string SQL_UPDATE_MEMO_2 = "UPDATE T_MEMOS SET MemoItemName=:p_MemoItemName, MemoValue=:p_MemoValue, dtimeValue=STRFTIME('%s', 'now') WHERE MemoID=:p_MemoID;";
    const string SQL_UPDATE_MEMO_3 = "UPDATE T_MEMOS SET MemoItemName=:p_MemoItemName, MemoValue=:p_MemoValue, dtimeItemName=STRFTIME('%s', 'now'), dtimeValue=STRFTIME('%s', 'now') WHERE MemoID=:p_MemoID;";
    const string SQL_UPDATE_MEMO_4 = "UPDATE T_MEMOS SET MemoItemName=:p_MemoItemName, MemoValue=:p_MemoValue WHERE MemoID=:p_MemoID;";
    // メモの並び順を変更
    const string SQL_UPDATEMEMO_ODR = "UPDATE T_MEMOS SET MemoOrder=:p_MemoOrder WHERE MemoID=:p_MemoID;";
    // メモ削除
    const string SQL_DEL_MEMO_BY_ITID = "DELETE FROM T_MEMOS WHERE ItemID=:p_ItemID;";
    const string SQL_DEL_MEMO_BY_ID = "DELETE FROM T_MEMOS WHERE MemoID=:p_MemoID;";
    // 指定メモを１行表示する
    const string SQL_S_MEMO_BY_ID = "SELECT MemoID, ItemID, MemoOrder, MemoItemName, MemoValue FROM T_MEMOS WHERE MemoID=:p_MemoID;";
    // 指定ItemID前回テーブルを退避用テーブルに登録,(退避用を全削除した後に記録する)
    const string SQL_I_MEMOTMP_BY_ITID = "INSERT INTO T_MEMOS_TMP SELECT * FROM T_MEMOS WHERE ItemID=:p_ItemID;";
    /// <summary>
    /// Restores memos saved for this item under their original MemoIDs after RevertMemos removes
    /// the live rows.
    /// </summary>
    const string SQL_IS_T_MEMO_REVERT = "INSERT OR REPLACE INTO T_MEMOS SELECT * FROM T_MEMOS_TMP WHERE ItemID = :p_ItemID;";
    // メモの退避用テーブルから対象アイテムの前回データを削除
    const string SQL_D_T_MEMO_TMP_ALL = "DELETE FROM T_MEMOS_TMP;";
    // 不整合なメモを削除
    const string SQL_DEL_MEMO_NOTIN_ITEM = "DELETE FROM T_MEMOS WHERE ItemID NOT IN (SELECT ItemID FROM T_ITEMS);";
    // メモ項目名リスト
    const string SQL_S_MEMO_ITEMNAME_LST = "SELECT DISTINCT MemoItemName FROM T_MEMOS WHERE MemoItemName!='' ORDER BY dtimeItemName DESC LIMIT 50;";
    // メモ内容リスト
    const string SQL_S_MEMO_VALUE_LST = "SELECT DISTINCT MemoValue    FROM T_MEMOS WHERE MemoValue!=''    ORDER BY dtimeValue DESC LIMIT 50;";
    // メモ削除 (アイテム削除時)
    const string SQL_D_MEMO_MULTI = "DELETE FROM T_MEMOS WHERE ItemID IN ({ItemIDs});";
    // メモ項目名リスト＋メモ内容リスト
    const string SQL_S_MEMO_ITEMVALU_LST = "SELECT DISTINCT Name FROM (SELECT MemoItemName AS Name, dtimeItemName AS dtime FROM T_MEMOS UNION ALL SELECT MemoValue AS Name, dtimeValue AS dtime FROM T_MEMOS) WHERE Name != '' ORDER BY dtime DESC LIMIT 50;";
    // ItemIDが 0 のメモレコードに新規アイテムのItemIDを紐づけ
    const string SQL_U_MEMO_ITEMID_0_NEW = "UPDATE T_MEMOS SET ItemID = :p_ItemID WHERE ItemID = 0;";

    // アイコンの取得
    const string SQL_S_T_ORG_ICONS_LIST = "SELECT IconID, ImageFileName FROM T_ORG_ICONS ORDER BY IconID ASC;";
    /// <summary>
    /// Rows whose image could not be migrated carry an empty filename and are left out of the file
    /// list.
    /// </summary>
    const string SQL_S_T_ORGICON_FILENAMES = "SELECT ImageFileName FROM T_ORG_ICONS WHERE ImageFileName != '';";
    // オリジナルアイコンの登録
    const string SQL_I_T_ORG_ICONS_ROW = "INSERT INTO T_ORG_ICONS (ImageFileName) VALUES (:p_ImageFileName);";
    // オリジナルアイコンの削除
    const string SQL_D_T_ORG_ICONS_ROW   = "DELETE FROM T_ORG_ICONS WHERE IconID = :p_IconID;";
    // オリジナルアイコンが使われているか
    const string SQL_S_T_ITEMS_CHK_ORGICON_USED = "SELECT count(rowid) AS CNT FROM T_ITEMS WHERE ItemID != 0 AND IconID = :p_IconID;";

    // アイコン履歴
    const string SQL_I_T_HIST_ICON_ROW = "INSERT OR REPLACE INTO T_HIST_ICON (IconID, dtime) VALUES (:p_IconID, STRFTIME('%s', 'now'));";
    /// <summary>
    /// Most recent 50 icons first; ties in dtime fall in whatever order SQLite returns.
    /// </summary>
    const string SQL_S_T_HIST_ICON_LIST = "SELECT IconID FROM T_HIST_ICON ORDER BY dtime DESC LIMIT 50;";

    // ローカルストリング SELECT
    const string SQL_S_T_LOCALIZE_ALL = "SELECT key, value FROM T_LOCALIZE ORDER BY odr ASC;";
    /// <summary>
    /// INSERT OR IGNORE keeps the stored value for a key that already exists, so reseeding adds
    /// only keys absent from the table and never overwrites edited translations.
    /// </summary>
    const string SQL_I_T_LOCALIZE_ROW = "INSERT OR IGNORE INTO T_LOCALIZE (key, value, odr) VALUES (:p_key, :p_value, :p_odr);";
    /// <summary>
    /// Updates only keys already present; a key not in the table changes nothing.
    /// </summary>
    const string SQL_U_T_LOCALIZE_ROW = "UPDATE T_LOCALIZE SET value = :p_value WHERE key = :p_key;";

    // フリーメモ SELECT,INSERT,UPDATE,DELETE 
    const string SQL_S_T_TABMEMOS_ALL = "SELECT TabMemoID, TabMemoContents, TabMemoOrder, ModifyDate, ModifyTime FROM T_TABMEMOS ORDER BY TabMemoOrder ASC;";
    /// <summary>
    /// The new free note gets one less than the smallest existing order, or 0 on an empty table, so
    /// with orders 0 and -1 present it receives -2 and sorts to the top.
    /// </summary>
    const string SQL_I_T_TABMEMOS_ROW = "INSERT INTO T_TABMEMOS (TabMemoContents, TabMemoOrder, ModifyDate, ModifyTime) VALUES (:p_TabMemoContents, COALESCE((SELECT MIN(TabMemoOrder)-1 FROM T_TABMEMOS), 0), :p_ModifyDate, :p_ModifyTime);";
    const string SQL_S_T_TABMEMOS_MAXID = "SELECT MAX(TabMemoID) AS TabMemoID FROM T_TABMEMOS;";
    const string SQL_U_T_TABMEMOS_ROW = "UPDATE T_TABMEMOS SET TabMemoContents=:p_TabMemoContents, ModifyDate=:p_ModifyDate, ModifyTime=:p_ModifyTime WHERE TabMemoID=:p_TabMemoID;";
    const string SQL_D_T_TABMEMOS_ROW = "DELETE FROM T_TABMEMOS WHERE TabMemoID=:p_TabMemoID;";
    const string SQL_U_T_TABMEMOS_ORDER = "UPDATE T_TABMEMOS SET TabMemoOrder = :p_TabMemoOrder WHERE TabMemoID = :p_TabMemoID;";

    // 助数詞履歴 SELECT,INSERT,UPDATE,DELETE 
    const string SQL_I_T_HIST_NUMERATIVE_ROW = "INSERT OR REPLACE INTO T_HIST_NUMERATIVE (Numerative, dtime) VALUES (:p_Numerative, STRFTIME('%s', 'now'));";
    /// <summary>
    /// Up to 100 suffixes, newest first; empty strings are excluded even though the table can store
    /// them.
    /// </summary>
    const string SQL_S_T_HIST_NUMERATIVE_LIST = "SELECT Numerative FROM T_HIST_NUMERATIVE WHERE Numerative !='' ORDER BY dtime DESC LIMIT 100;";
    // 日付ラベル履歴
    const string SQL_I_T_HIST_DATELABEL_ROW = "INSERT OR REPLACE INTO T_HIST_DATELABEL (DateLavel, dtime) VALUES (:p_DateLavel, STRFTIME('%s', 'now'));";
    const string SQL_S_T_HIST_DATELABEL_LIST = "SELECT DateLavel FROM T_HIST_DATELABEL WHERE DateLavel !='' ORDER BY dtime DESC LIMIT 100;";
    // アイテム名履歴
    const string SQL_I_T_HIST_ITEMNAME_ROW = "INSERT OR REPLACE INTO T_HIST_ITEMNAME (ItemName, dtime) VALUES (:p_ItemName, STRFTIME('%s', 'now'));";
    const string SQL_S_T_HIST_ITEMNAME_LIST = "SELECT ItemName FROM T_HIST_ITEMNAME WHERE ItemName !='' ORDER BY dtime DESC LIMIT 100;";

    /// <summary>
    /// Registration cap checked by IsLimitRegister: once 50 counted items exist, the check reports
    /// the limit reached.
    /// </summary>
    const int DF_LIMIT_REGISTER = 50;
    /// <summary>
    /// Counts only type-0 rows with ItemID above 0, so groups and the scratch row 0 never count
    /// against the cap.
    /// </summary>
    const string SQL_S_CHECK_LIMIT = "SELECT Count(rowid) AS Cnt FROM T_ITEMS WHERE ItemID>0 AND ItemType = 0;";

    // 通知日付一覧
    const string SQL_S_NOTIFY_DATELIST = "SELECT NotifyDate FROM (SELECT DISTINCT AdvisoryDate AS NotifyDate FROM T_ITEMS WHERE AdvisoryDate > :p_date UNION SELECT DISTINCT WarningDate AS NotifyDate FROM T_ITEMS WHERE WarningDate > :p_date) ORDER BY NotifyDate ASC LIMIT 30;";
    // VACUUM
    const string SQL_VACUUM = "VACUUM;";

    // オリジナルアイコン画像サイズ
    public const int OrgIconImageSizeWH = 512;
    /// <summary>
    /// Custom icons are saved as a 512-pixel square image plus a 128-pixel square thumbnail.
    /// </summary>
    public const int OrgIconThumbImageSizeWH = 128;
    /// <summary>
    /// A thumbnail lives next to its image under the same name with this prefix, so "x.png" has the
    /// thumbnail "Thx.png".
    /// </summary>
    const string OrgIconThumbFilenamePrefix = "Th";
    /// <summary>
    /// Suffix added to a timestamp filename when a file with that name already exists; reset to 0
    /// whenever a name is free.
    /// </summary>
    int filenameCounter = 0;
    // キャッシュ
    Dictionary<int, Texture2D> dicCacheIconImageThumbTexture = new Dictionary<int, Texture2D>();
    /// <summary>
    /// IconID to filename for custom icons, rebuilt by SetOrgIconFileNameDictionary; it must be
    /// loaded before GetIconTextureWithID can find any custom icon.
    /// </summary>
    Dictionary<int , string>   dicCacheOrgIconFileName = new Dictionary<int, string>();
    /// <summary>
    /// Folder models keyed by ItemID, with key 0 as the top level, rebuilt from scratch by
    /// ReloadTree.
    /// </summary>
    Dictionary<int, TreeCntModel> dicTree = new Dictionary<int, TreeCntModel>();
    /// <summary>
    /// "Top / Group / Sub" display paths keyed by folder ID, built by MakeGroupPathTree from
    /// dicTree.
    /// </summary>
    Dictionary<int, string> dicGroupPath = new Dictionary<int, string>();
    /// <summary>
    /// Localized strings loaded from T_LOCALIZE; GetLocalString falls back to the key itself when a
    /// key is absent.
    /// </summary>
    Dictionary<string, string> dicLocalStr = new Dictionary<string, string>();
    // Admob
    public bool isInitAd = false;
    const string admobUnitIDBanr = "YOUR_ADMOB_BANNER_UNIT_ID";
    const string admobUnitIDInste = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    /// <summary>
    /// Set when InitAdMobAds finishes creating the banner; every ad method returns early while it
    /// is false.
    /// </summary>
    bool initializedAdMob = false;
    /// <summary>
    /// Set by the interstitial close handler so the next request detaches the old handlers before
    /// replacing the ad.
    /// </summary>
    bool isAdMobInsteClosed = false;
    private BannerView admobBannerView;
    private InterstitialAd admobInste;
    /// <summary>
    /// True only between a banner load and a close or failed load; ShowAdMobBanner does nothing
    /// while it is false.
    /// </summary>
    public bool isAdMobBanrLoaded = false;
    /// <summary>
    /// Earliest moment an interstitial may be shown: 20 seconds after setup, then 10 minutes after
    /// each show.
    /// </summary>
    DateTime dtNextInste;
    
    /// <summary>
    /// Runs before Start on every copy of this object, so the singleton check happens before any
    /// copy can start ads.
    /// </summary>
    void Awake()
    {
        // 2回目以降の生成時は邪魔な自身を破棄して終了
        if (Instance != null)
        {
            // A second DataManager, such as one placed in a scene loaded again, removes its whole
            // GameObject so two managers never hold separate caches.
            Destroy(this.gameObject);
            return;
        }
        // instanceを最初に生成して First Sceneから移行してもデータを保持し続ける
        Instance = this;
        // Keeps the object and its caches alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
    void Start()
    {
        // InitAd ignores repeated calls, so this runs the ad setup only the first time.
        InitAd();
    }
    //アプリケーションにテーブルファイルを生成
    public void CreateTables()
    {
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Logs the resolved database path from the wrapper, useful when the two storage locations
        // are in play.
        Debug.Log("CreateTable: path:" + sdb.GetPathDB());
        // 自動領域回収を設定 パフォーマンス向上のために VACUUMの実行タイミングをOSに任せる
        // VACUUMの実行は動作が重くなるためユーザの操作時点での実行を最小限にする (データベース肥大化やデータ反映がVACUUM実行まで遅れることを序として扱う)
        sdb.ExecuteNonQuery(SQL_PRAGMA_AUTO_VACUUM, null); // なにかSQLを実行してからでないと反映されなかった（ひとつのコネクションで）
        // Every CREATE uses IF NOT EXISTS, so calling CreateTables on an existing file leaves
        // tables and rows as they are; it can run on each launch.
        sdb.ExecuteNonQuery(SQL_C_T_ITEMS, null);
        sdb.ExecuteNonQuery(SQL_C_T_MEMOS, null);
        sdb.ExecuteNonQuery(SQL_C_T_PRICES, null);
        sdb.ExecuteNonQuery(SQL_C_T_HISTORIES, null);
        sdb.ExecuteNonQuery(SQL_C_T_ORG_ICONS, null);
        sdb.ExecuteNonQuery(SQL_C_T_TABMEMOS, null);
        sdb.ExecuteNonQuery(SQL_C_T_HIST_NUMERATIVE, null);
        sdb.ExecuteNonQuery(SQL_C_T_HIST_DATELABEL, null);
        sdb.ExecuteNonQuery(SQL_C_T_HIST_ICON, null);
        sdb.ExecuteNonQuery(SQL_C_T_MEMOS_TMP, null);
        sdb.ExecuteNonQuery(SQL_C_T_PRICES_TMP, null);
        sdb.ExecuteNonQuery(SQL_C_T_HISTORIES_TMP, null);
        sdb.ExecuteNonQuery(SQL_C_T_LOCALIZE, null);
        sdb.ExecuteNonQuery(SQL_C_T_HIST_ITEMNAME, null);

        // T_ORG_ICONS.IconIDのAUTOINCREMENTの設定で７桁から始める
        DataTable dt = sdb.ExecuteQuery(SQL_CHECK_SEQ_ICON, null);
        // Only the first row of the count is read; a count of 0 means T_ORG_ICONS has no sequence
        // row yet, and the seed is written exactly then.
        foreach (DataRow dr in dt.Rows)
        {
            int cnt = (int)dr["CNT"];
            if(cnt == 0)
            {
                sdb.ExecuteNonQuery(SQL_I_SEQ_ORG_ICONID, null);
            }
            break;
        }
    }
    // 定数・静的メソッド
    static public int GetValueInt100FromDecimal(decimal mVal){
        // The cast truncates toward zero: 12.345 becomes 1234.5 and then 1234, and -0.019 becomes
        // -1.9 and then -1.
        return (int)(mVal * 100);
    }
    static public int GetValueInt100FromDouble(double dVal){
        // Converting through decimal avoids binary rounding: 1.15 as a double times 100 is
        // 114.99999999999999 and would truncate to 114, while (decimal)1.15 times 100 is exactly
        // 115.
        decimal mVal = (decimal)dVal;
        return (int)(mVal * 100);
    }
    static public decimal GetValueDecimalFromInt100(int iVal){
        // Inverse of the hundredths encoding: 1234 becomes 12.34 and -5 becomes -0.05.
        return (decimal)iVal / 100;
    }
    static public string GetFormatByAfterDotLen(decimal mVal){
        // Formats with up to two decimals and picks a pattern from how many appear: 3 gives "3"
        // and "0.##", 1.5 gives "1.5" with the dot second from the end and "0.0#", and 1.25 gives
        // "1.25" and "0.00".
        string s = mVal.ToString("0.##", CultureInfo.InvariantCulture);
        int dotIdx = s.IndexOf(".");
        int cutLen = 0;
        if(dotIdx < 0)
            cutLen = 0;
        else if(dotIdx == s.Length - 2)
            cutLen = 1;
        else if(dotIdx == s.Length - 3)
            cutLen = 2;

        if(cutLen == 1){    // 小数点第1位まで
            return "0.0#";
        }else if(cutLen == 2){    // 小数点第2位まで
            return "0.00";
        }
        return "0.##";
    }
    public string ReplaceDecimalPoint(string s)
    {
        // Formatting uses the invariant dot, so this swaps in the user's decimal-point setting;
        // SettingData.Instance must exist when it is called.
        return s.Replace(".", SettingData.Instance.decimalPoint);
    }
    public int CountTotalRowsMigrationTable()
    {
        // Sums the row counts of the same nine tables the migration chain copies, giving the total
        // that the CountUpProgress increments add up to.
        Debug.Log("- START - CountTotalRowsMigrationTable");
        //２つのファイルの存在チェック
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        Debug.Log(sdbo.GetPathDB());
        string[] tableNames ={"T_ITEMS", "T_MEMOS", "T_PRICES", "T_HISTORIES", "T_ORG_ICONS", "T_TABMEMOS", "T_HIST_NUMERATIVE", "T_HIST_DATELABEL", "T_HIST_ICON"};
        int totalRows = 0;
        foreach (string tableName in tableNames)
        {
            // Table names come from the fixed array above and are spliced into the SQL text,
            // because SQLite cannot bind a table name as a parameter.
            const string SQL_S_COUNT = "SELECT Count(*) AS cnt FROM {tableName};";
            string cmdText = SQL_S_COUNT.Replace("{tableName}", tableName);
            DataTable dataTable = sdbo.ExecuteQuery(cmdText, null);
            foreach (DataRow dr in dataTable.Rows)
            {
                int count = (int)dr["cnt"];
                totalRows+=count;
                break;
            }
        }
        Debug.Log("-= END =- CountTotalRowsMigrationTable totalRows:" + totalRows);
        return totalRows;
    }
    /// <summary>
    /// Entry point of the migration and the first of nine chained coroutines; it must be started
    /// with StartCoroutine, and each step starts the next when it finishes, ending with
    /// EndMigration in MigrateTblHistIcon.
    /// </summary>
    public IEnumerator MigrateTblItems(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblItems");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_ITEMS_LIST, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            // The old file stores quantities as floating-point numbers, while the new schema keeps
            // integer hundredths, so 2.5 is written as 250.
            double dNumOfPcs = (double)dr["NumberOfPieces"];
            double dAdvOfPcs = (double)dr["AdvisoryNofPcs"];
            double dWrnOfPcs = (double)dr["WarningNofPcs"];
            int iNumOfPcs = GetValueInt100FromDouble(dNumOfPcs);
            int iAdvOfPcs = GetValueInt100FromDouble(dAdvOfPcs);
            int iWrnOfPcs = GetValueInt100FromDouble(dWrnOfPcs);

            int modeOfWarning = (int)dr["ModeOfWarning"];

            param[":p_ItemID"] = (int)dr["ItemID"];
            param[":p_ParentItemID"] = (int)dr["ParentItemID"];
            param[":p_ItemOrder"] = (int)dr["ItemOrder"];
            param[":p_ItemType"] = (int)dr["ItemType"];
            param[":p_ItemName"] = (string)dr["ItemName"];
            param[":p_IconID"] = (int)dr["IconID"];
            param[":p_NumberOfPieces"] = iNumOfPcs;
            param[":p_AdvisoryNofPcs"] = iAdvOfPcs;
            param[":p_WarningNofPcs"] = iWrnOfPcs;
            // The old read has no ModeOfAdvisory column, so both the advisory and the warning
            // modes take the old ModeOfWarning value.
            param[":p_ModeOfAdvisory"] = modeOfWarning;
            param[":p_ModeOfWarning"] = modeOfWarning;
            param[":p_Numerative"] = (string)dr["Numerative"];
            // 100 hundredths is an increment of 1.00 for every migrated item.
            param[":p_IncrDecr"] = 100;
            param[":p_DateLabel"] = (string)dr["DateLabel"];
            param[":p_BaseDate"] = (int)dr["BaseDate"];
            param[":p_AdvisoryDate"] = (int)dr["AdvisoryDate"];
            param[":p_WarningDate"] = (int)dr["WarningDate"];
            param[":p_RegistDate"] = (int)dr["RegistDate"];
            param[":p_RegistTime"] = (int)dr["RegistTime"];
            param[":p_ModifyDate"] = (int)dr["ModifyDate"];
            param[":p_ModifyTime"] = (int)dr["ModifyTime"];

            sdb.ExecuteNonQuery(SQL_I_T_ITEMS_MIGRATION, param);

            cnt++;
            // CountUpProgress receives the rows done since its last call, not a running total, and
            // cnt restarts at 0; with 65 rows it is called with 30, 30 and finally 5, so the
            // caller must sum the values.
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblItems");
        // Starts the next table's coroutine on this MonoBehaviour; the tables are copied strictly
        // one after another.
        StartCoroutine(MigrateTblMemos(CountUpProgress, EndMigration));
    }
    IEnumerator MigrateTblMemos(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblMemos");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_MEMOS_LIST, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            param[":p_MemoID"] = (int)dr["MemoID"];
            param[":p_ItemID"] = (int)dr["ItemID"];
            param[":p_MemoOrder"] = (int)dr["MemoOrder"];
            param[":p_MemoItemName"] = (string)dr["MemoItemName"];
            param[":p_MemoValue"] = (string)dr["MemoValue"];
            // Old timestamps are stored as REAL, so they are read as double and truncated to whole
            // seconds for the INTEGER column.
            param[":p_dtimeItemName"] = (int)(double)dr["dtimeItemName"];
            param[":p_dtimeValue"] = (int)(double)dr["dtimeValue"];

            sdb.ExecuteNonQuery(SQL_I_T_MEMOS_MIGRATION, param);

            cnt++;
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblMemos");
        StartCoroutine(MigrateTblPrices(CountUpProgress, EndMigration));
    }
    IEnumerator MigrateTblPrices(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblPrices");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_PRICES_LIST, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            param[":p_PriceID"] = (int)dr["PriceID"];
            param[":p_ItemID"] = (int)dr["ItemID"];
            param[":p_PriceOrder"] = (int)dr["PriceOrder"];
            param[":p_PriceDate"] = (int)dr["PriceDate"];
            param[":p_PriceTime"] = (int)dr["PriceTime"];
            param[":p_PriceStore"] = (string)dr["PriceStore"];
            param[":p_PriceValue"] = (string)dr["PriceValue"];
            param[":p_dtimeStore"] = (int)(double)dr["dtimeStore"];

            sdb.ExecuteNonQuery(SQL_I_T_PRICES_MIGRATION, param);

            cnt++;
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblPrices");
        StartCoroutine(MigrateTblHistories(CountUpProgress, EndMigration));
    }
    IEnumerator MigrateTblHistories(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblHistories");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_HISTORIES_LIST, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            param[":p_HistID"] = (int)dr["HistID"];
            param[":p_ItemID"] = (int)dr["ItemID"];
            param[":p_HistOrder"] = (int)dr["HistOrder"];
            param[":p_HistDate"] = (int)dr["HistDate"];
            param[":p_HistTime"] = (int)dr["HistTime"];
            param[":p_HistNote"] = (string)dr["HistNote"];
            param[":p_HistIncDec"] = (string)dr["HistIncDec"];
            param[":p_HistNofPcs"] = (string)dr["HistNofPcs"];
            param[":p_dtimeNote"] = (int)(double)dr["dtimeNote"];

            sdb.ExecuteNonQuery(SQL_I_T_HISTORIES_MIGRATION, param);

            cnt++;
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblHistories");
        StartCoroutine(MigrateTblOrgIcons(CountUpProgress, EndMigration));
    }
    IEnumerator MigrateTblOrgIcons(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblOrgIcons");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);

        int cnt = 0;
        var paramOldDB = new Dictionary<string, object>();
        // Pages through icons 30 at a time at offsets 0, 30, 60 and so on, so large image blobs
        // are not all loaded in one query; the loop stops after 1000 pages at most.
        for (int idx = 0; idx < 1000; idx++){
            paramOldDB[":p_limitOffset"] = (idx * ProgressCntEach);
            paramOldDB[":p_limitCnt"] = ProgressCntEach;
            DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_ORG_ICONS_LIST, paramOldDB);

            Debug.Log("MigrateTblHistIcon:" + (idx * ProgressCntEach) + "," + idx + " :" + dataTable.Rows.Count);
            // An empty page means every icon has been read.
            if(dataTable.Rows.Count == 0)
            {
                break;
            }

            foreach (DataRow dr in dataTable.Rows)
            {
                var param = new Dictionary<string, object>();
                param[":p_IconID"] = (int)dr["IconID"];
                // アイコンの移行処理を追加
                string filename = string.Empty;
                // A NULL blob is not a byte[] and an empty one has no data; either way the row is
                // still inserted with an empty filename so IconID references from items stay
                // valid.
                if(dr["ImageBin"] is byte[]){
                    byte[] data = (byte[])dr["ImageBin"];
                    if(0 < data.Length){
                        // Writes a PNG and its thumbnail to storage and returns the generated
                        // filename stored in the new row.
                        filename = SaveOrgIconPNGImageFromPNGData(data);
                    }
                }
                param[":p_ImageFileName"] = filename;
    
                sdb.ExecuteNonQuery(SQL_I_T_ORG_ICONS_MIGRATION, param);
    
                cnt++;
                if(cnt % ProgressCntEach == 0)
                {
                    CountUpProgress(cnt);
                    cnt = 0;
                    yield return null;
                }
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblOrgIcons");
        StartCoroutine(MigrateTblTabmemos(CountUpProgress, EndMigration));
    }

    IEnumerator MigrateTblTabmemos(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblTabmemos");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_TABMEMOS_LIST, null);

        int cnt = 0;
        int odr = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            param[":p_TabMemoID"] = (int)dr["TabMemoID"];
            param[":p_TabMemoContents"] = (string)dr["TabMemoContents"];
            // Numbers notes 0, 1, 2 in the newest-first order of SQLO_S_T_TABMEMOS_LIST, replacing
            // the old order values.
            param[":p_TabMemoOrder"] = odr;
            param[":p_ModifyDate"] = (int)dr["ModifyDate"];
            param[":p_ModifyTime"] = (int)dr["ModifyTime"];

            sdb.ExecuteNonQuery(SQL_I_T_TABMEMOS_MIGRATION, param);
            odr++;

            cnt++;
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblTabmemos");
        StartCoroutine(MigrateTblHistNumerative(CountUpProgress, EndMigration));
    }
    IEnumerator MigrateTblHistNumerative(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblHistNumerative");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_HIST_NUMERATIVE_LIST, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            param[":p_Numerative"] = (string)dr["Numerative"];
            param[":p_dtime"] = (int)(double)dr["dtime"];

            sdb.ExecuteNonQuery(SQL_I_T_HIST_NUMERATIVE_MIGRATION, param);

            cnt++;
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblHistNumerative");
        StartCoroutine(MigrateTblHistDateLabel(CountUpProgress, EndMigration));
    }
    IEnumerator MigrateTblHistDateLabel(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblHistDateLabel");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_HIST_DATELABEL_LIST, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            param[":p_DateLavel"] = (string)dr["DateLavel"];
            param[":p_dtime"] = (int)(double)dr["dtime"];

            sdb.ExecuteNonQuery(SQL_I_T_HIST_DATELABEL_MIGRATION, param);

            cnt++;
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblHistDateLabel");
        StartCoroutine(MigrateTblHistIcon(CountUpProgress, EndMigration));
    }
    IEnumerator MigrateTblHistIcon(System.Action<int> CountUpProgress, System.Action EndMigration)
    {
        Debug.Log("- START - MigrateTblHistIcon");
        //２つのファイルの存在チェック
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        SqliteDatabase sdbo = isOldDBInICloud ? new SqliteDatabase(true, OldDBName) : new SqliteDatabase(OldDBName, true);
        DataTable dataTable = sdbo.ExecuteQuery(SQLO_S_T_HIST_ICON_LIST, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            var param = new Dictionary<string, object>();
            param[":p_IconID"] = (int)dr["IconID"];
            param[":p_dtime"] = (int)(double)dr["dtime"];

            sdb.ExecuteNonQuery(SQL_I_T_HIST_ICON_MIGRATION, param);

            cnt++;
            if(cnt % ProgressCntEach == 0)
            {
                CountUpProgress(cnt);
                cnt = 0;
                yield return null;
            }
        }
        CountUpProgress(cnt);
        yield return null;
        Debug.Log("-= END =- MigrateTblHistIcon");
        // Runs only after all nine tables are copied, telling the caller the migration is
        // complete.
        EndMigration();
    }

    public List<ItemModel> SelectItemList(int iParentItemID)
    {
        Debug.Log("- START - SelectItemList");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        Dictionary<string, object> param = new Dictionary<string, object>();
        param[":p_ParentItemID"] = iParentItemID;

        // Returns the direct children of one group, both items and subgroups, sorted by ItemOrder.
        DataTable dataTable = sdb.ExecuteQuery(SQL_SELECT_ITEM_LIST, param);

        List<ItemModel> listItem = new List<ItemModel>();
        // Fetched once so every model in the list is compared against the same day.
        int nowYMD = AppManager.Instance.GetNowYYYYMMDD();
        foreach (DataRow dr in dataTable.Rows)
        {
            int wItemID = (int)dr["ItemID"];
            // Row 0 is the scratch copy of an item being edited and keeps that item's
            // ParentItemID, so it would otherwise show up as a duplicate in the list.
            if(wItemID == 0)
            {
                continue;
            }
            ItemModel itemMdl = new ItemModel();
            itemMdl.iItemID = (int)dr["ItemID"];
            itemMdl.iParentItemID = (int)dr["ParentItemID"];
            itemMdl.iItemOrder = (int)dr["ItemOrder"];
            itemMdl.iItemType = (int)dr["ItemType"];
            itemMdl.sItemName = (string)dr["ItemName"];
            itemMdl.iIconID = (int)dr["IconID"];
            int wNum = (int)dr["NumberOfPieces"];
            // Quantities are stored in hundredths; 250 becomes 2.50.
            itemMdl.mNumberOfPieces = GetValueDecimalFromInt100(wNum);
            wNum = (int)dr["AdvisoryNofPcs"];
            itemMdl.mAdvisoryNofPcs = GetValueDecimalFromInt100(wNum);
            wNum = (int)dr["WarningNofPcs"];
            itemMdl.mWarningNofPcs = GetValueDecimalFromInt100(wNum);
            itemMdl.iModeOfAdvisory = (int)dr["ModeOfAdvisory"];
            itemMdl.iModeOfWarning = (int)dr["ModeOfWarning"];
            itemMdl.sNumerative = (string)dr["Numerative"];
            wNum = (int)dr["IncrDecr"];
            itemMdl.mIncrDecr = GetValueDecimalFromInt100(wNum);
            itemMdl.sDateLabel = (string)dr["DateLabel"];
            itemMdl.iBaseDate = (int)dr["BaseDate"];
            itemMdl.iAdvisoryDate = (int)dr["AdvisoryDate"];
            itemMdl.iWarningDate = (int)dr["WarningDate"];
            itemMdl.iNowDate = nowYMD;
            listItem.Add(itemMdl);
        }
        Debug.Log("-= END =- SelectItemList");
        return listItem;
    }
    // 全アイテムの読み出し
    public void ReloadTree()
    {
        // The tree is rebuilt from nothing on each call, so counts never accumulate from a
        // previous load.
        dicTree.Clear();
        TreeCntModel rootMdl = new TreeCntModel();
        dicTree.Add(0, rootMdl);
        int nowYMD = AppManager.Instance.GetNowYYYYMMDD();

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        DataTable dataTable = sdb.ExecuteQuery(SQL_S_ALLITEM_CNT, null);

        foreach (DataRow dr in dataTable.Rows)
        {
            int itemID = (int)dr["ItemID"];
            if(itemID == 0)
            {
                continue;
            }
            int parentID = (int)dr["ParentItemID"];
            int itemType = (int)dr["ItemType"];
            string itemName = (string)dr["ItemName"];
            int iconID = (int)dr["IconID"];

            int numberOfPieces = (int)dr["NumberOfPieces"];
            int advisoryNofPcs = (int)dr["AdvisoryNofPcs"];
            int warningNofPcs = (int)dr["WarningNofPcs"];
            int modeOfAdvisory = (int)dr["ModeOfAdvisory"];
            int modeOfWarning = (int)dr["ModeOfWarning"];
            int advisoryDate = (int)dr["AdvisoryDate"];
            int warningDate = (int)dr["WarningDate"];

            // Folder rows become tree nodes; because SQL_S_ALLITEM_CNT sorts folders first, all
            // nodes exist before any item row is processed.
            if(itemType == GlobalDefine.DF_ITEMTYPE_FOLDER)
            {
                TreeCntModel newChild = new TreeCntModel();
                newChild.iItemID = itemID;
                newChild.sItemName = itemName;
                newChild.iIconID = iconID;
                newChild.iParentItemID = parentID;
                dicTree.Add(itemID, newChild);
            }
            else
            {
                // An item whose parent is not a loaded folder is not counted anywhere.
                if(dicTree.ContainsKey(parentID))
                {
                    TreeCntModel parent = dicTree[parentID];
                    // Warning takes precedence: an item past both its warning and its advisory
                    // quantity adds only to the warning count.
                    if(IsOutWarnValue(modeOfWarning, numberOfPieces, warningNofPcs))
                    {
                        parent.iCurWarnCnt++;
                    }
                    else if(IsOutWarnValue(modeOfAdvisory, numberOfPieces, advisoryNofPcs))
                    {
                        parent.iCurAdvCnt++;
                    }
                    // Dates use DF_MODE_MORE with today as num and the stored date as tgt, so the
                    // test passes when the date is on or before today; a date of 0 means unset and
                    // is skipped.
                    if(warningDate != 0 && IsOutWarnValue(GlobalDefine.DF_MODE_MORE, nowYMD, warningDate))
                    {
                        parent.iCurDateWarnCnt++;
                    }
                    else if(advisoryDate != 0 && IsOutWarnValue(GlobalDefine.DF_MODE_MORE, nowYMD, advisoryDate))
                    {
                        parent.iCurDateAdvCnt++;
                    }
                    parent.hashChildItemID.Add(itemID);
                    parent.iCurItemCnt++;
                }
            }
        }
        // Second pass: each folder is attached to its parent's dicChild and counted there, and the
        // top-level node gets its display name from settings.
        foreach (TreeCntModel mdlFolder in dicTree.Values)
        {
            if(mdlFolder.iItemID == 0)
            {
                mdlFolder.sItemName = SettingData.Instance.topLevelGroupName;  // TopLevel
                continue;
            }
            // A folder whose parent is not in dicTree stays unattached, so it and its contents are
            // left out of every total reached from the root.
            if(dicTree.ContainsKey(mdlFolder.iParentItemID))
            {
                TreeCntModel parent = dicTree[mdlFolder.iParentItemID];
                parent.dicChild.Add(mdlFolder.iItemID, mdlFolder);
                parent.iCurFolderCnt++;
            }
        }
        // Totals are computed after all links exist, because the recursion walks dicChild.
        CountTreeFrom(rootMdl);
    }
    /// <summary>
    /// Depth-first roll-up: each child's totals start as its own direct counts, its own subtree is
    /// added, and then the child's totals are added to the folder passed in. The folder passed in
    /// starts from whatever totals it already holds, so for the root only the children's totals are
    /// summed into it.
    /// </summary>
    void CountTreeFrom(TreeCntModel mdlFolder)
    {
        foreach (TreeCntModel mdlChild in mdlFolder.dicChild.Values)
        {
            mdlChild.iItemCnt = mdlChild.iCurItemCnt;
            mdlChild.iFolderCnt = mdlChild.iCurFolderCnt;
            mdlChild.iAdvCnt = mdlChild.iCurAdvCnt;
            mdlChild.iWarnCnt = mdlChild.iCurWarnCnt;
            mdlChild.iDateAdvCnt = mdlChild.iCurDateAdvCnt;
            mdlChild.iDateWarnCnt = mdlChild.iCurDateWarnCnt;

            // Recursing before adding makes each child's totals include all of its descendants
            // before they flow upward.
            CountTreeFrom(mdlChild);

            mdlFolder.iItemCnt += mdlChild.iItemCnt;
            mdlFolder.iFolderCnt += mdlChild.iFolderCnt;
            mdlFolder.iAdvCnt += mdlChild.iAdvCnt;
            mdlFolder.iWarnCnt += mdlChild.iWarnCnt;
            mdlFolder.iDateAdvCnt += mdlChild.iDateAdvCnt;
            mdlFolder.iDateWarnCnt += mdlChild.iDateWarnCnt;
        }
    }
    /// <summary>
    /// Returns true when num lies in the range the mode marks: FEWER means num &lt;= tgt, MORE
    /// means num &gt;= tgt and MIMAN means num &lt; tgt; any other mode gives false. With FEWER,
    /// 200 against 300 (2.00 against 3.00) is true.
    /// </summary>
    public bool IsOutWarnValue(int mode, int num, int tgt)
    {
        if(mode == GlobalDefine.DF_MODE_FEWER)
        {  // 指定数　以下
            if(num <= tgt)
                return true;
        }
        else if(mode == GlobalDefine.DF_MODE_MORE)
        {  // 指定数　以上
            if(tgt <= num)
                return true;
        }
        else if(mode == GlobalDefine.DF_MODE_MIMAN)
        {  // 指定数　未満
            if(num < tgt)
                return true;
        }
        return false;
    }
    public TreeCntModel GetCntModel(int itemID)
    {
        // The Dictionary indexer throws KeyNotFoundException for an ID that is not a loaded
        // folder, so call ReloadTree first and pass folder IDs only.
        return dicTree[itemID];
    }
    // 全フォルダの読み出しフォルダ移動ダイアログ
    public List<TreeFolderModel> GetListFolderTree(int iExclusionItemID)
    {
        // Builds a separate folder tree for the move-to-group dialog without touching dicTree.
        Dictionary<int, TreeFolderModel> dicFolder = new Dictionary<int, TreeFolderModel>();
        {
            TreeFolderModel rootMdl = new TreeFolderModel();
            rootMdl.sItemName = SettingData.Instance.topLevelGroupName;
            // The root model is added under its default iItemID, which the final lookup
            // dicFolder[0] expects to be 0.
            dicFolder.Add(rootMdl.iItemID, rootMdl);
        }

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        DataTable dataTable = sdb.ExecuteQuery(SQL_S_FOLDER_TREE, null);

        foreach (DataRow dr in dataTable.Rows)
        {
            int itemID = (int)dr["ItemID"];
            if(itemID == 0)
            {
                continue;
            }
            int parentID = (int)dr["ParentItemID"];
            string itemName = (string)dr["ItemName"];
            int iconID = (int)dr["IconID"];
            TreeFolderModel newChild = new TreeFolderModel();
            newChild.iItemID = itemID;
            newChild.sItemName = itemName;
            newChild.iIconID = iconID;
            newChild.iParentItemID = parentID;
            dicFolder.Add(itemID, newChild);
        }
        foreach (TreeFolderModel mdlFolder in dicFolder.Values)
        {
            if(mdlFolder.iItemID == 0)
            {
                continue;
            }
            if(dicFolder.ContainsKey(mdlFolder.iParentItemID))
            {
                TreeFolderModel parent = dicFolder[mdlFolder.iParentItemID];
                // Children are added in query order, ParentItemID then ItemOrder.
                parent.dicChild.Add(mdlFolder.iItemID, mdlFolder);
            }
        }
        List<TreeFolderModel> listTreeFolder = new List<TreeFolderModel>();
        // Flattens the tree depth-first from the root, leaving out the excluded folder and
        // everything beneath it.
        SetListFolder(listTreeFolder, dicFolder[0], iExclusionItemID, 0);
        return listTreeFolder;
    }
    void SetListFolder(List<TreeFolderModel> listTree, TreeFolderModel mdlFolder, int iExclusionItemID, int iLv)
    {
        // Returning before adding the folder also skips its whole subtree, so a group can never be
        // offered as a target inside itself.
        if(mdlFolder.iItemID == iExclusionItemID)
        {
            return;
        }
        // Depth from the root, 0 for the top level, which the dialog can use for indentation.
        mdlFolder.iLevel = iLv;
        listTree.Add(mdlFolder);
        foreach (TreeFolderModel mdlForChildren in mdlFolder.dicChild.Values)
        {
            SetListFolder(listTree, mdlForChildren, iExclusionItemID, iLv+1);
        }
    }
    // 最新情報表示用・情報チェック用一覧（ROOTの子フォルダを親に持つ や ROOTそのものの対象フォルダ以外のすべてのフォルダにあるアイテムの取得）
    public List<ItemModel> SelectItemListForCheckList(out int count, bool isCountOnly = false, int targetDate = 0)
    {
        Debug.Log("- START - SelectItemListForCheckList");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        // Reads every real item under an existing folder or the top level and keeps only those
        // that match the enabled check settings.
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_ALLITEM_CHECK, null);

        List<ItemModel> listItem = new List<ItemModel>();
        // targetDate of 0 means today; a YYYYMMDD value checks the items as of that day instead.
        int targetYMD = targetDate == 0 ? AppManager.Instance.GetNowYYYYMMDD() : targetDate;
        bool isChkDateAdv = SettingData.Instance.isChkDateAdv;
        bool isChkDateWarn = SettingData.Instance.isChkDateWarn;
        bool isChkNumAdv = SettingData.Instance.isChkNumAdv;
        bool isChkNumWarn = SettingData.Instance.isChkNumWarn;
        // count is the number of matching items and is filled even when isCountOnly skips building
        // the list.
        count = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            ItemModel itemMdl = new ItemModel();
            int nPcs = (int)dr["NumberOfPieces"];
            int nAdv = (int)dr["AdvisoryNofPcs"];
            int nWrn = (int)dr["WarningNofPcs"];
            itemMdl.iModeOfAdvisory = (int)dr["ModeOfAdvisory"];
            itemMdl.iModeOfWarning = (int)dr["ModeOfWarning"];
            itemMdl.sNumerative = (string)dr["Numerative"];
            itemMdl.iAdvisoryDate = (int)dr["AdvisoryDate"];
            itemMdl.iWarningDate = (int)dr["WarningDate"];

            bool isChecking = false;
            bool isDateWrnOut = false;
            bool isDateAdvOut = false;
            bool isNumSttWOut = false;
            bool isNumSttAOut = false;
            // Wが優先のためWを先に判定
            if(IsOutWarnValue(itemMdl.iModeOfWarning, nPcs, nWrn))
            {  // 数量が警告範囲外
                // The four flags are computed independently; the settings below decide how they
                // combine.
                isNumSttWOut = true;
            }
            if(IsOutWarnValue(itemMdl.iModeOfAdvisory, nPcs, nAdv))
            {  // 数量が注意範囲外
                isNumSttAOut = true;
            }
            if(itemMdl.iWarningDate != 0 && IsOutWarnValue(GlobalDefine.DF_MODE_MORE, targetYMD, itemMdl.iWarningDate))
            {  // 日付が警告範囲外
                isDateWrnOut = true;
            }
            if(itemMdl.iAdvisoryDate != 0 && IsOutWarnValue(GlobalDefine.DF_MODE_MORE, targetYMD, itemMdl.iAdvisoryDate))
            {  // 日付が注意範囲外
                isDateAdvOut = true;
            }

            // With both date checks on, either flag selects the item; with only the warning check
            // on, the warning flag decides; with only the advisory check on, the item is selected
            // when it is past advisory but not yet past warning.
            if(isChkDateWarn && isChkDateAdv)
            {
                isChecking = isDateWrnOut || isDateAdvOut; // どちらかがOK
            }
            else if(isChkDateWarn)
            {
                isChecking = isDateWrnOut;
            }
            else if(isChkDateAdv)
            {
                isChecking = !isDateWrnOut && isDateAdvOut;  // W外でA外の場合
            }
            // The quantity checks run only when the date checks did not already select the item,
            // using the same combination rules on the quantity flags.
            if(!isChecking)
            {  // 日付チェックしてない場合 || （日付チェックありでもＯＫな場合もチェック）
                if(isChkNumWarn && isChkNumAdv)
                {
                    isChecking = isNumSttAOut || isNumSttWOut; // どちらかがOK
                }
                else if(isChkNumWarn)
                {
                    isChecking = isNumSttWOut;
                }
                else if(isChkNumAdv)
                {
                    isChecking = !isNumSttWOut && isNumSttAOut; // W外でA外の場合
                }
            }
            if(!isChecking)
            {  // OK
                continue;
            }

            count++;
            // In count-only mode the rest of the model is not filled and nothing is added to the
            // list.
            if(isCountOnly)
                continue;

            itemMdl.iItemID = (int)dr["ItemID"];
            itemMdl.iParentItemID = (int)dr["ParentItemID"];
            itemMdl.iItemOrder = (int)dr["ItemOrder"];
            itemMdl.iItemType = (int)dr["ItemType"];
            itemMdl.sItemName = (string)dr["ItemName"];
            itemMdl.iIconID = (int)dr["IconID"];
            itemMdl.mNumberOfPieces = GetValueDecimalFromInt100(nPcs);
            itemMdl.mAdvisoryNofPcs = GetValueDecimalFromInt100(nAdv);
            itemMdl.mWarningNofPcs = GetValueDecimalFromInt100(nWrn);
            int nIncrDecr = (int)dr["IncrDecr"];
            itemMdl.mIncrDecr = GetValueDecimalFromInt100(nIncrDecr);
            itemMdl.sDateLabel = (string)dr["DateLabel"];
            itemMdl.iBaseDate = (int)dr["BaseDate"];
            // iNowDate carries the date used for the checks, which is the target date rather than
            // always today.
            itemMdl.iNowDate = targetYMD;
            listItem.Add(itemMdl);
        }
        Debug.Log("-= END =- SelectItemListForCheckList");
        return listItem;
    }

    public void MakeGroupPathTree()
    {
        // Needs a current dicTree from ReloadTree; paths are rebuilt from the top level each time.
        dicGroupPath.Clear();
        SetGroupPath(0, string.Empty);
    }
    void SetGroupPath(int id, string path)
    {
        if(dicTree.ContainsKey(id))
        {
            TreeCntModel mdlFolder = dicTree[id];
            // Joins names with " / ": a subgroup B of A under a top level named Top gets "Top / A
            // / B"; the root itself gets just its name.
            path = path + (path == string.Empty? string.Empty : " / ") + mdlFolder.sItemName;
            // Folders not reached from the root get no path, and GetGroupPathString returns an
            // empty string for them.
            dicGroupPath.Add(id, path);
            foreach (int idChild in mdlFolder.dicChild.Keys)
            {
                SetGroupPath(idChild, path);
            }
        }
    }
    public string GetGroupPathString(int id)
    {
        if(dicGroupPath.ContainsKey(id))
        {
            return dicGroupPath[id];
        }
        return string.Empty;
    }

    // 検索用一覧
    public List<ItemModel> SelectItemListForSearch(SearchOptionModel mdlOption)
    {
        // The SQL text holds only the fragments for the options that are set, while all parameters
        // are bound below whether or not their fragment is present.
        string sql = SQLSearchOptionReplace(mdlOption);
        Debug.Log("- START - SelectItemListForSearch:" + sql);
        Dictionary<string, object> param = new Dictionary<string, object>();
        string strName = ReplaceSQLLikeWord(mdlOption.itemName);
        // Dates are bound as given in YYYYMMDD form; the numeric bounds are converted to
        // hundredths to match the column.
        param[":p_BaseDate_From"] = mdlOption.dateFrom;
        param[":p_BaseDate_To"] = mdlOption.dateTo;
        string strStore = ReplaceSQLLikeWord(mdlOption.storeName);
        string strMemo = ReplaceSQLLikeWord(mdlOption.memo);
        param[":p_ItemName"] = strName;
        param[":p_NumberOfPieces_From"] = GetValueInt100FromDecimal(mdlOption.numFrom);
        param[":p_NumberOfPieces_To"] = GetValueInt100FromDecimal(mdlOption.numTo);
        param[":p_PriceStore"] = strStore;
        param[":p_Memo"] = strMemo;
        param[":p_ModifyDate_From"] = mdlOption.upDateFrom;
        param[":p_ModifyDate_To"] = mdlOption.upDateTo;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(sql, param);

        List<ItemModel> listItem = new List<ItemModel>();
        int nowYMD = AppManager.Instance.GetNowYYYYMMDD();
        foreach (DataRow dr in dataTable.Rows)
        {
            ItemModel itemMdl = new ItemModel();
            int nPcs = (int)dr["NumberOfPieces"];
            int nAdv = (int)dr["AdvisoryNofPcs"];
            int nWrn = (int)dr["WarningNofPcs"];
            itemMdl.iModeOfAdvisory = (int)dr["ModeOfAdvisory"];
            itemMdl.iModeOfWarning = (int)dr["ModeOfWarning"];
            itemMdl.sNumerative = (string)dr["Numerative"];
            itemMdl.iAdvisoryDate = (int)dr["AdvisoryDate"];
            itemMdl.iWarningDate = (int)dr["WarningDate"];
            itemMdl.iItemID = (int)dr["ItemID"];
            itemMdl.iParentItemID = (int)dr["ParentItemID"];
            itemMdl.iItemOrder = (int)dr["ItemOrder"];
            itemMdl.iItemType = (int)dr["ItemType"];
            itemMdl.sItemName = (string)dr["ItemName"];
            itemMdl.iIconID = (int)dr["IconID"];
            itemMdl.mNumberOfPieces = GetValueDecimalFromInt100(nPcs);
            itemMdl.mAdvisoryNofPcs = GetValueDecimalFromInt100(nAdv);
            itemMdl.mWarningNofPcs = GetValueDecimalFromInt100(nWrn);
            int nIncrDecr = (int)dr["IncrDecr"];
            itemMdl.mIncrDecr = GetValueDecimalFromInt100(nIncrDecr);
            itemMdl.sDateLabel = (string)dr["DateLabel"];
            itemMdl.iBaseDate = (int)dr["BaseDate"];
            itemMdl.iNowDate = nowYMD;
            listItem.Add(itemMdl);
        }
        Debug.Log("-= END =- SelectItemListForSearch");
        return listItem;
    }

    string SQLSearchOptionReplace(SearchOptionModel mdlOption)
    {
        StringBuilder sb = new StringBuilder(SQL_S_SEARCH);

        // A null option set removes the placeholder and returns every item under an existing
        // folder, like the check-list query.
        if(mdlOption == null)
        {
            sb.Replace(REP_COND, string.Empty);
            return sb.ToString();
        }

        StringBuilder sbn = new StringBuilder(string.Empty);

        // Each option appends one AND fragment, so the conditions all have to hold together.
        if(mdlOption.itemName != string.Empty)
        {
            sbn.Append(REP_NAME);
        }
        if(mdlOption.flagNumFrom)
        {
            sbn.Append(REP_NUM_FM);
        }
        if(mdlOption.flagNumTo)
        {
            sbn.Append(REP_NUM_TO);
        }
        // "Date not set" replaces the date range: only BaseDate 0 rows match and dateFrom and
        // dateTo are not used.
        if(mdlOption.isDateNotSet)
        {
            sbn.Append(REP_DT_NO);
        }
        else
        {
            // A bound of 0 or less counts as not given, so no fragment is added for it.
            if(0 < mdlOption.dateFrom)
            {
                sbn.Append(REP_DT_FM);
            }
            if(0 < mdlOption.dateTo)
            {
                sbn.Append(REP_DT_TO);
            }
        }
        if(mdlOption.storeName != string.Empty)
        {
            sbn.Append(REP_STORE);
        }
        if(mdlOption.memo != string.Empty)
        {
            sbn.Append(REP_MEMO);
        }
        if(0 < mdlOption.upDateFrom)
        {
            sbn.Append(REP_UDT_FM);
        }
        if(0 < mdlOption.upDateTo)
        {
            sbn.Append(REP_UDT_TO);
        }

        sb.Replace(REP_COND, sbn.ToString());

        return sb.ToString();
    }

    // ルート直下のグループの最大ItemOrderを取得
    public int GetMaxOrderRootGroup()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_MAX_ORDER_ROOT, null);

        int wOrder = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            // MAX over no top-level rows yields a null that is not an int, so wOrder keeps its
            // starting value of 0.
            wOrder = dr["MaxItemOrder"] as int? ?? wOrder;
            break;
        }
        return wOrder;
    }
    // ルート直下のグループの最小ItemOrderを取得
    public int GetMinOrderRootGroup()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_MIN_ORDER_ROOT, null);

        // -99999 is what the method returns if there is no order to read.
        int wOrder = -99999;
        foreach (DataRow dr in dataTable.Rows)
        {
            // Same pattern for MIN; with no top-level rows the result stays at -99999.
            wOrder = dr["MinItemOrder"] as int? ?? wOrder;
            break;
        }
        return wOrder;
    }
    // 登録数上限を判定用
    int GetCountItemsForLimitRegister()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_CHECK_LIMIT, null);

        int cnt = 0;
        foreach (DataRow dr in dataTable.Rows)
        {
            // COUNT always returns one row, so the first row holds the total.
            cnt = (int)dr["Cnt"];
            break;
        }
        return cnt;
    }
    public bool IsLimitRegister()
    {
        int wCount = GetCountItemsForLimitRegister();
        // Reports the cap reached when 50 or more counted items exist.
        if(DF_LIMIT_REGISTER <= wCount)
        {
            return true;
        }
        return false;
    }
    // 対象アイテムを１行読み込み
    public void SelectItem(ItemModel itemMdl)
    {
        Debug.Log("- START - SelectItem");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        Dictionary<string, object> param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemMdl.iItemID;

        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_ITEMS_ROW, param);
        // Fills the passed model in place; when no row matches, the model keeps its previous
        // values and its ItemID.
        foreach (DataRow dr in dataTable.Rows)
        {
            itemMdl.iParentItemID = (int)dr["ParentItemID"];
            itemMdl.iItemOrder = (int)dr["ItemOrder"];
            itemMdl.iItemType = (int)dr["ItemType"];
            itemMdl.sItemName = (string)dr["ItemName"];
            itemMdl.iIconID = (int)dr["IconID"];
            int wNum = (int)dr["NumberOfPieces"];
            itemMdl.mNumberOfPieces = GetValueDecimalFromInt100(wNum);
            wNum = (int)dr["AdvisoryNofPcs"];
            itemMdl.mAdvisoryNofPcs = GetValueDecimalFromInt100(wNum);
            wNum = (int)dr["WarningNofPcs"];
            itemMdl.mWarningNofPcs = GetValueDecimalFromInt100(wNum);
            itemMdl.iModeOfAdvisory = (int)dr["ModeOfAdvisory"];
            itemMdl.iModeOfWarning = (int)dr["ModeOfWarning"];
            itemMdl.sNumerative = (string)dr["Numerative"];
            wNum = (int)dr["IncrDecr"];
            itemMdl.mIncrDecr = GetValueDecimalFromInt100(wNum);
            itemMdl.sDateLabel = (string)dr["DateLabel"];
            itemMdl.iBaseDate = (int)dr["BaseDate"];
            itemMdl.iAdvisoryDate = (int)dr["AdvisoryDate"];
            itemMdl.iWarningDate = (int)dr["WarningDate"];
            break;
        }
        Debug.Log("-= END =- SelectItem");
    }
    // アイテムの新規登録
    public int InsertItem(ItemModel itemMdl)
    {
        // Registration time also becomes the first modification time.
        AppManager.Instance.GetNowYYYYMMDDtimeHHMMSS(out itemMdl.iRegistDate, out itemMdl.iRegistTime);
        itemMdl.iModifyDate = itemMdl.iRegistDate;
        itemMdl.iModifyTime = itemMdl.iRegistTime;

        var param = new Dictionary<string, object>();
        param[":p_ParentItemID"] = itemMdl.iParentItemID;
        param[":p_ItemOrder"] = itemMdl.iItemOrder;
        param[":p_ItemType"] = itemMdl.iItemType;
        param[":p_ItemName"] = itemMdl.sItemName;
        param[":p_IconID"] = itemMdl.iIconID;
        param[":p_NumberOfPieces"] = GetValueInt100FromDecimal(itemMdl.mNumberOfPieces);
        param[":p_AdvisoryNofPcs"] = GetValueInt100FromDecimal(itemMdl.mAdvisoryNofPcs);
        param[":p_WarningNofPcs"] = GetValueInt100FromDecimal(itemMdl.mWarningNofPcs);
        param[":p_ModeOfAdvisory"] = itemMdl.iModeOfAdvisory;
        param[":p_ModeOfWarning"] = itemMdl.iModeOfWarning;
        param[":p_Numerative"] = itemMdl.sNumerative;
        param[":p_IncrDecr"] = GetValueInt100FromDecimal(itemMdl.mIncrDecr);
        param[":p_DateLabel"] = itemMdl.sDateLabel;
        param[":p_BaseDate"] = itemMdl.iBaseDate;
        param[":p_AdvisoryDate"] = itemMdl.iAdvisoryDate;
        param[":p_WarningDate"] = itemMdl.iWarningDate;
        param[":p_RegistDate"] = itemMdl.iRegistDate;
        param[":p_RegistTime"] = itemMdl.iRegistTime;
        param[":p_ModifyDate"] = itemMdl.iModifyDate;
        param[":p_ModifyTime"] = itemMdl.iModifyTime;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_I_T_ITEMS, param);

        int itemID = 0;
        // The new ItemID is taken as the largest ItemID after the insert.
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_MAX_ITEMID, null);
        foreach (DataRow dr in dataTable.Rows)
        {
            itemID = (int)dr["ItemID"];
            break;
        }
        // 新規アイテムのItemIDを仮アイテム0に紐づく履歴・価格・メモに割り振る
        param.Clear();
        param[":p_ItemID"] = itemID;
        // Histories, prices and memos entered before the first save were stored under ItemID 0;
        // they now move to the new item. This must follow the insert, because the new ID is needed
        // first.
        sdb.ExecuteNonQuery(SQL_U_HIST_ITEMID_0_NEW, param);
        sdb.ExecuteNonQuery(SQL_U_PRICE_ITEMID_0_NEW, param);
        sdb.ExecuteNonQuery(SQL_U_MEMO_ITEMID_0_NEW, param);
        return itemID;
    }
    // ItemID = 0 の行に紐づくセカンダリー情報を消す
    public void DeleteSubInfoItemID0()
    {
        // Discards sub-rows still held under ItemID 0, for example when creating a new item is
        // abandoned.
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = 0;
        sdb.ExecuteNonQuery(SQL_DEL_HIST_BY_ITID, param);
        sdb.ExecuteNonQuery(SQL_DEL_PRICE_BY_ITID, param);
        sdb.ExecuteNonQuery(SQL_DEL_MEMO_BY_ITID, param);
    }
    // 編集用データセット
    public void PrepareDataEditItemForRevert(int itemID)
    {
        // Order matters: the item row is copied to ItemID 0 first, the three _TMP tables are
        // emptied, and then this item's histories, prices and memos are copied in, so the snapshot
        // holds only this item. RevertDataEditItem and the three Revert methods read this
        // snapshot.
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;
        // 現在のアイテムをItemID0にコピー（アイテム名ラベル等戻せる用）
        sdb.ExecuteNonQuery(SQL_IS_T_ITEMS_DUPLI, param);
        // 退避用テーブルを全削除
        sdb.ExecuteNonQuery(SQL_D_T_HIST_TMP_ALL, null);
        sdb.ExecuteNonQuery(SQL_D_T_PRICE_TMP_ALL, null);
        sdb.ExecuteNonQuery(SQL_D_T_MEMO_TMP_ALL, null);
        // 対象アイテムの履歴・価格・メモを退避テーブルに保存
        sdb.ExecuteNonQuery(SQL_I_HISTTMP_BY_ITID, param);
        sdb.ExecuteNonQuery(SQL_I_PRICETMP_BY_ITID, param);
        sdb.ExecuteNonQuery(SQL_I_MEMOTMP_BY_ITID, param);
    }
    public void RevertDataEditItem(int itemID)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Restores the item's own columns from row 0; its histories, prices and memos are restored
        // separately by RevertHistories, RevertPrices and RevertMemos.
        sdb.ExecuteNonQuery(SQL_IS_T_ITEMS_REVERT, param);
    }
    // アイテム基本情報の更新 : アイテム名
    public void UpdateItemName(ItemModel itemMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemName"] = itemMdl.sItemName;
        param[":p_ModifyDate"] = itemMdl.iModifyDate;
        param[":p_ModifyTime"] = itemMdl.iModifyTime;
        param[":p_ItemID"] = itemMdl.iItemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_U_T_ITEMS_ITEMNAME, param);
    }
    // アイテム基本情報の更新 : 日付ラベルと基準日と注意日と警告日
    public void UpdateDateValues(ItemModel itemMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_DateLabel"] = itemMdl.sDateLabel;
        param[":p_BaseDate"] = itemMdl.iBaseDate;
        param[":p_AdvisoryDate"] = itemMdl.iAdvisoryDate;
        param[":p_WarningDate"] = itemMdl.iWarningDate;
        param[":p_ModifyDate"] = itemMdl.iModifyDate;
        param[":p_ModifyTime"] = itemMdl.iModifyTime;
        param[":p_ItemID"] = itemMdl.iItemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_U_T_ITEMS_DATEVALS, param);
    }
    // アイテム基本情報の更新 : 現在値と助数詞と増減値
    public void UpdateCurrentValues(ItemModel itemMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_NumberOfPieces"] = GetValueInt100FromDecimal(itemMdl.mNumberOfPieces);
        param[":p_Numerative"] = itemMdl.sNumerative;
        param[":p_IncrDecr"] = GetValueInt100FromDecimal(itemMdl.mIncrDecr);
        param[":p_ModifyDate"] = itemMdl.iModifyDate;
        param[":p_ModifyTime"] = itemMdl.iModifyTime;
        param[":p_ItemID"] = itemMdl.iItemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_U_T_ITEMS_CURRENT, param);
    }
    // アイテム基本情報の更新 : 注意
    public void UpdateAttentionValues(ItemModel itemMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_AdvisoryNofPcs"] = GetValueInt100FromDecimal(itemMdl.mAdvisoryNofPcs);
        param[":p_ModeOfAdvisory"] = itemMdl.iModeOfAdvisory;
        param[":p_ModifyDate"] = itemMdl.iModifyDate;
        param[":p_ModifyTime"] = itemMdl.iModifyTime;
        param[":p_ItemID"] = itemMdl.iItemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_U_T_ITEMS_ADV, param);
    }
    // アイテム基本情報の更新 : 警告
    public void UpdateWarningValues(ItemModel itemMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_WarningNofPcs"] = GetValueInt100FromDecimal(itemMdl.mWarningNofPcs);
        param[":p_ModeOfWarning"] = itemMdl.iModeOfWarning;
        param[":p_ModifyDate"] = itemMdl.iModifyDate;
        param[":p_ModifyTime"] = itemMdl.iModifyTime;
        param[":p_ItemID"] = itemMdl.iItemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_U_T_ITEMS_WARN, param);
    }
    // アイテム基本情報の更新 : アイテム名、所属フォルダ、アイコン
    public void UpdateNameIconGroup(ItemModel itemMdl, bool isGroupChanged)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemName"] = itemMdl.sItemName;
        param[":p_ParentItemID"] = itemMdl.iParentItemID;
        param[":p_IconID"] = itemMdl.iIconID;
        param[":p_ModifyDate"] = itemMdl.iModifyDate;
        param[":p_ModifyTime"] = itemMdl.iModifyTime;
        param[":p_ItemID"] = itemMdl.iItemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_U_T_ITEMS_EDIT, param);

        // When the group changed, the item's ItemOrder is recomputed inside the new group after
        // the first UPDATE has already moved it there.
        if(isGroupChanged)
        {  // 移動しているばあいは OrderRootの設定 グループならトップ、アイテムならボトム
            string sql;
            // The setting decides the position: head gives MIN-1 and tail gives MAX+1 over the new
            // group, and the moved row is part of that group, so its own old order takes part in
            // the MIN or MAX.
            if(SettingData.Instance.isNewItemOrderHead)
            {    // OrderRootの最小値を取得 -1 (最上位に移動)
                sql = SQL_UPD_CHG_FOLDER.Replace(REP_MINMAX_ORDER, REP_MINMAX_ORDER_MIN);
            }
            else
            {    // OrderRootの最大値を取得 +1 (最下位に移動)
                sql = SQL_UPD_CHG_FOLDER.Replace(REP_MINMAX_ORDER, REP_MINMAX_ORDER_MAX);
            }
            // Reuses the same parameter set, which already holds the new :p_ParentItemID and
            // :p_ItemID.
            sdb.ExecuteNonQuery(sql, param);
        }
    }
    // アイテム順番、削除
    public void UpdateItemsOrderAndDelete(List<ItemModel> listItems)
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        var param = new Dictionary<string, object>();
        var delMultiItemIDs = new HashSet<int>();
        foreach (ItemModel itemModel in listItems)
        {
            if(itemModel.flgDel)
            {  // 削除
                // Deleting an item marks just its ID; deleting a group marks the group, its direct
                // items and, recursively, every subgroup and their items.
                if(itemModel.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM){
                    delMultiItemIDs.Add(itemModel.iItemID);
                }else{
                    // Group deletion reads dicTree, so the tree must reflect the current data; a
                    // group absent from dicTree makes GetCntModel throw.
                    var mdlFolder = GetCntModel(itemModel.iItemID);
                    AddItemIDInGroup(mdlFolder, delMultiItemIDs);
                }
            }
            else
            {  // 順番入替
                param[":p_ItemID"] = itemModel.iItemID;
                param[":p_ItemOrder"] = itemModel.iItemOrder;
                sdb.ExecuteNonQuery(SQL_U_T_ITEMS_ORDER, param);
            }
        }
        if(0 < delMultiItemIDs.Count)
        {  // アイテム削除あり
            // A HashSet avoids duplicates when an item is marked and its group is also deleted.
            string itemIDs = CommaString(delMultiItemIDs);
            Debug.Log("UpdateItemsOrderAndDelete IDs:" + itemIDs);
            StringBuilder sbn = new StringBuilder(String.Empty);
            // 複数アイテムを削除（対象アイテム）
            sbn.Length = 0;
            sbn.Append(SQL_D_T_ITEMS_MULTI);
            sbn.Replace(REP_ITEMIDS, itemIDs);
            // The item rows are deleted first, then their histories, memos and prices by the same
            // ID list.
            sdb.ExecuteNonQuery(sbn.ToString(), null);
            // 複数アイテムを削除（対象アイテムの履歴）
            sbn.Length = 0;
            sbn.Append(SQL_D_HIST_MULTI);
            sbn.Replace(REP_ITEMIDS, itemIDs);
            sdb.ExecuteNonQuery(sbn.ToString(), null);
            // 複数アイテムを削除（対象アイテムのメモ）
            sbn.Length = 0;
            sbn.Append(SQL_D_MEMO_MULTI);
            sbn.Replace(REP_ITEMIDS, itemIDs);
            sdb.ExecuteNonQuery(sbn.ToString(), null);
            // 複数アイテムを削除（対象アイテムの価格）
            sbn.Length = 0;
            sbn.Append(SQL_D_PRICE_MULTI);
            sbn.Replace(REP_ITEMIDS, itemIDs);
            sdb.ExecuteNonQuery(sbn.ToString(), null);
        }
        // Drops the deleted models from the caller's list so it matches the database.
        listItems.RemoveAll(itemModel => itemModel.flgDel);
    }
    // グループ削除時のアイテムID抜き出し（再帰）
    void AddItemIDInGroup(TreeCntModel cntMdl, HashSet<int> delMultiItemIDs)
    {
        // Adds the folder's own ID, its direct item IDs and then recurses into subfolders,
        // collecting the full subtree.
        delMultiItemIDs.Add(cntMdl.iItemID);
        delMultiItemIDs.UnionWith(cntMdl.hashChildItemID);
        foreach (TreeCntModel cntMdlChild in cntMdl.dicChild.Values)
        {
            AddItemIDInGroup(cntMdlChild, delMultiItemIDs);
        }
    }

    // 履歴を読み込み
    public List<HistModel> SelectHistories(int itemID, bool isLimit = true)
    {
        Debug.Log("- START - SelectHistories");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        Dictionary<string, object> param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;

        string sql;
        if(isLimit)
        {
            // Reads one more row than DF_HIST_LIST_LIMIT, newest first by HistOrder.
            sql = SQL_SELECT_HIST_LIST.Replace(REP_LIMIT, string.Format(REP_LIMIT_N, GlobalDefine.DF_HIST_LIST_LIMIT+1));
        }
        else
        {
            sql = SQL_SELECT_HIST_LIST.Replace(REP_LIMIT, string.Empty);
        }
        DataTable dataTable = sdb.ExecuteQuery(sql, param);

        List<HistModel> listHist = new List<HistModel>();
        // Walking the rows backwards returns the list in ascending HistOrder, oldest of the
        // fetched rows first.
        for (int i = dataTable.Rows.Count-1; 0 <= i; i--)
        {
            HistModel histMdl = new HistModel();
            DataRow dr = dataTable.Rows[i];
            histMdl.iHistID = (int)dr["HistID"];
            histMdl.iItemID = (int)dr["ItemID"];
            histMdl.iHistOrder = (int)dr["HistOrder"];
            histMdl.iHistDate = (int)dr["HistDate"];
            histMdl.iHistTime = (int)dr["HistTime"];
            histMdl.sHistNote = (string)dr["HistNote"];
            histMdl.sHistIncDec = (string)dr["HistIncDec"];
            histMdl.sHistNofPics = (string)dr["HistNofPcs"];
            listHist.Add(histMdl);
        }
        
        Debug.Log("-= END =- SelectHistories");
        return listHist;
    }
    // 履歴の並び順を入れ替え|削除の実行
    public void UpdateHistoriesOrderAndDelete(List<HistModel> listHist)
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        var param = new Dictionary<string, object>();
        List<HistModel> delUpdListHist = new List<HistModel>();
        foreach (HistModel histModel in listHist)
        {
            param[":p_HistID"] = histModel.iHistID;
            if(histModel.flgDel)
            {  // 履歴削除
                sdb.ExecuteNonQuery(SQL_DEL_HIST_BY_ID, param);
                delUpdListHist.Add(histModel);
            }
            else
            {  // 履歴順番入替
                param[":p_HistOrder"] = histModel.iHistOrder;
                sdb.ExecuteNonQuery(SQL_UPDATEHIST_ODR, param);
            }
        }
        // Deleted models are removed after the loop, because a List cannot change while foreach
        // walks it.
        foreach (HistModel histMdl in delUpdListHist)
        {  // 削除リストの内容をリストから削除
            listHist.Remove(histMdl);
        }
    }
    // 履歴を退避テーブルから復旧
    public void RevertHistories(int itemID)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Deleting the live rows first means history added during the edit is dropped before the
        // snapshot is copied back.
        sdb.ExecuteNonQuery(SQL_DEL_HIST_BY_ITID, param);
        sdb.ExecuteNonQuery(SQL_IS_T_HIST_REVERT, param);
    }
    // 履歴の更新
    public void UpdateHistory(HistModel histMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_HistID"] = histMdl.iHistID;
        param[":p_HistDate"] = histMdl.iHistDate;
        param[":p_HistTime"] = histMdl.iHistTime;
        param[":p_HistNote"] = histMdl.sHistNote;
        param[":p_HistIncDec"] = histMdl.sHistIncDec;
        param[":p_HistNofPcs"] = histMdl.sHistNofPics;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // flgNotesUpdated chooses whether the note's suggestion timestamp is refreshed.
        if(histMdl.flgNotesUpdated)
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_HIST_1, param);
        }
        else
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_HIST_2, param);
        }
    }
    // 履歴の新規登録
    public int InsertHistory(HistModel histMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = histMdl.iItemID;
        param[":p_HistDate"] = histMdl.iHistDate;
        param[":p_HistTime"] = histMdl.iHistTime;
        param[":p_HistNote"] = histMdl.sHistNote;
        param[":p_HistIncDec"] = histMdl.sHistIncDec;
        param[":p_HistNofPcs"] = histMdl.sHistNofPics;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // The insert sets HistOrder to one past this item's largest, or 0 for its first history,
        // and stamps dtimeNote with the current time.
        sdb.ExecuteNonQuery(SQL_INSERT_HIST, param);

        int histID = 0;
        // The new HistID is read back as the largest in the table.
        DataTable dataTable = sdb.ExecuteQuery(SQL_MAX_HISTID, null);
        foreach (DataRow dr in dataTable.Rows)
        {
            histID = (int)dr["HistID"];
            break;
        }
        return histID;
    }

    // 価格を読み込み
    public List<PriceModel> SelectPrices(int itemID, bool isLimit = true)
    {
        Debug.Log("- START - SelectPrices");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        Dictionary<string, object> param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;

        string sql;
        if(isLimit)
        {
            // Same read pattern as SelectHistories: one row past DF_PRICE_LIST_LIMIT, reversed
            // below into ascending PriceOrder.
            sql = SQL_SELECT_PRICE_LIST.Replace(REP_LIMIT, string.Format(REP_LIMIT_N, GlobalDefine.DF_PRICE_LIST_LIMIT+1));
        }
        else
        {
            sql = SQL_SELECT_PRICE_LIST.Replace(REP_LIMIT, string.Empty);
        }
        DataTable dataTable = sdb.ExecuteQuery(sql, param);

        List<PriceModel> listPrice = new List<PriceModel>();
        for (int i = dataTable.Rows.Count-1; 0 <= i; i--)
        {
            PriceModel priceModel = new PriceModel();
            DataRow dr = dataTable.Rows[i];
            priceModel.iPriceID = (int)dr["PriceID"];
            priceModel.iItemID = (int)dr["ItemID"];
            priceModel.iPriceOrder = (int)dr["PriceOrder"];
            priceModel.iPriceDate = (int)dr["PriceDate"];
            priceModel.iPriceTime = (int)dr["PriceTime"];
            priceModel.sPriceStore = (string)dr["PriceStore"];
            priceModel.sPriceValue = (string)dr["PriceValue"];
            listPrice.Add(priceModel);
        }
        
        Debug.Log("-= END =- SelectPrices");
        return listPrice;
    }
    // 価格の並び順を入れ替え|削除の実行
    public void UpdatePricesOrderAndDelete(List<PriceModel> listPrice)
    {
        Debug.Log("UpdatePricesOrderAndDelete----------------");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        var param = new Dictionary<string, object>();
        List<PriceModel> delListPrice = new List<PriceModel>();
        foreach (PriceModel priceModel in listPrice)
        {
            param[":p_PriceID"] = priceModel.iPriceID;
            if(priceModel.flgDel)
            {  // 対象価格削除
                sdb.ExecuteNonQuery(SQL_DEL_PRICE_BY_ID, param);
                delListPrice.Add(priceModel);
            }
            else
            {  // 価格順番入替
                param[":p_PriceOrder"] = priceModel.iPriceOrder;
                sdb.ExecuteNonQuery(SQL_UPDATEPRICE_ODR, param);
            }
        }
        // Removal after the loop, as in UpdateHistoriesOrderAndDelete.
        foreach (PriceModel priceMdl in delListPrice)
        {  // 削除リストの内容をリストから削除
            listPrice.Remove(priceMdl);
        }
    }
    // 価格を退避テーブルから復旧
    public void RevertPrices(int itemID)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Live prices for the item are cleared before the snapshot returns them with their
        // original IDs.
        sdb.ExecuteNonQuery(SQL_DEL_PRICE_BY_ITID, param);
        sdb.ExecuteNonQuery(SQL_IS_T_PRICE_REVERT, param);
    }
    // 価格の更新
    public void UpdatePrice(PriceModel priceMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_PriceID"] = priceMdl.iPriceID;
        param[":p_PriceDate"] = priceMdl.iPriceDate;
        param[":p_PriceTime"] = priceMdl.iPriceTime;
        param[":p_PriceStore"] = priceMdl.sPriceStore;
        param[":p_PriceValue"] = priceMdl.sPriceValue;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // flgStoreUpdated decides whether dtimeStore is refreshed so the store name ranks as
        // recently used.
        if(priceMdl.flgStoreUpdated)
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_PRICE_1, param);
        }
        else
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_PRICE_2, param);
        }
    }
    // 価格の新規登録
    public int InsertPrice(PriceModel priceMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = priceMdl.iItemID;
        param[":p_PriceDate"] = priceMdl.iPriceDate;
        param[":p_PriceTime"] = priceMdl.iPriceTime;
        param[":p_PriceStore"] = priceMdl.sPriceStore;
        param[":p_PriceValue"] = priceMdl.sPriceValue;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // PriceOrder becomes one past the item's largest, or 0 for the first price.
        sdb.ExecuteNonQuery(SQL_INSERT_PRICE, param);

        int priceID = 0;
        DataTable dataTable = sdb.ExecuteQuery(SQL_MAX_PRICEID, null);
        foreach (DataRow dr in dataTable.Rows)
        {
            priceID = (int)dr["PriceID"];
            break;
        }
        return priceID;
    }

    // メモを読み込み
    public List<MemoModel> SelectMemos(int itemID, bool isLimit = true)
    {
        Debug.Log("- START - SelectMemos");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        Dictionary<string, object> param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;

        string sql;
        if(isLimit)
        {
            // One row past DF_MEMO_LIST_LIMIT, reversed below into ascending MemoOrder.
            sql = SQL_SELECT_MEMO_LIST.Replace(REP_LIMIT, string.Format(REP_LIMIT_N, GlobalDefine.DF_MEMO_LIST_LIMIT+1));
        }
        else
        {
            sql = SQL_SELECT_MEMO_LIST.Replace(REP_LIMIT, string.Empty);
        }
        DataTable dataTable = sdb.ExecuteQuery(sql, param);

        List<MemoModel> listMemo = new List<MemoModel>();
        for (int i = dataTable.Rows.Count-1; 0 <= i; i--)
        {
            MemoModel memoModel = new MemoModel();
            DataRow dr = dataTable.Rows[i];
            memoModel.iMemoID = (int)dr["MemoID"];
            memoModel.iItemID = (int)dr["ItemID"];
            memoModel.iMemoOrder = (int)dr["MemoOrder"];
            memoModel.sMemoItemName = (string)dr["MemoItemName"];
            memoModel.sMemoValue = (string)dr["MemoValue"];
            listMemo.Add(memoModel);
        }
        
        Debug.Log("-= END =- SelectMemos");
        return listMemo;
    }
    // メモの並び順を入れ替え|削除の実行
    public void UpdateMemosOrderAndDelete(List<MemoModel> listMemo)
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        var param = new Dictionary<string, object>();
        List<MemoModel> delListMemo = new List<MemoModel>();
        foreach (MemoModel memoModel in listMemo)
        {
            param[":p_MemoID"] = memoModel.iMemoID;
            if(memoModel.flgDel)
            {  // 対象メモ削除
                sdb.ExecuteNonQuery(SQL_DEL_MEMO_BY_ID, param);
                delListMemo.Add(memoModel);
            }
            else
            {  // メモ順番入替
                param[":p_MemoOrder"] = memoModel.iMemoOrder;
                sdb.ExecuteNonQuery(SQL_UPDATEMEMO_ODR, param);
            }
        }
        foreach (MemoModel memoMdl in delListMemo)
        {  // 削除リストの内容をリストから削除
            listMemo.Remove(memoMdl);
        }
    }
    // メモを退避テーブルから復旧
    public void RevertMemos(int itemID)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = itemID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_DEL_MEMO_BY_ITID, param);
        // Same delete-then-restore order as RevertHistories.
        sdb.ExecuteNonQuery(SQL_IS_T_MEMO_REVERT, param);
    }
    // メモの更新
    public void UpdateMemo(MemoModel memoMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_MemoID"] = memoMdl.iMemoID;
        param[":p_MemoItemName"] = memoMdl.sMemoItemName;
        param[":p_MemoValue"] = memoMdl.sMemoValue;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // The two flags pick which of the four statements runs, so each suggestion timestamp moves
        // only when its own field was edited.
        if(memoMdl.flgItemNameUpdated && memoMdl.flgValueUpdated)
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_MEMO_3, param);
        }
        else if(memoMdl.flgItemNameUpdated)
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_MEMO_1, param);
        }
        else if(memoMdl.flgValueUpdated)
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_MEMO_2, param);
        }
        else
        {
            sdb.ExecuteNonQuery(SQL_UPDATE_MEMO_4, param);
        }
    }
    // メモの新規登録
    public int InsertMemo(MemoModel memoMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemID"] = memoMdl.iItemID;
        param[":p_MemoItemName"] = memoMdl.sMemoItemName;
        param[":p_MemoValue"] = memoMdl.sMemoValue;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // MemoOrder becomes one past the item's largest, or 0; both dtime columns are stamped with
        // the current time.
        sdb.ExecuteNonQuery(SQL_INSERT_MEMO, param);

        int memoID = 0;
        DataTable dataTable = sdb.ExecuteQuery(SQL_MAX_MEMOID, null);
        foreach (DataRow dr in dataTable.Rows)
        {
            memoID = (int)dr["MemoID"];
            break;
        }
        return memoID;
    }

    // フリーメモを読み込み
    public List<TabMemoModel> SelectTabMemos()
    {
        Debug.Log("- START - SelectTabMemos");
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        // フリーメモテーブル読み込み
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_TABMEMOS_ALL, null);

        List<TabMemoModel> listTabMemo = new List<TabMemoModel>();
        foreach (DataRow dr in dataTable.Rows)
        {
            TabMemoModel tabMemoMdl = new TabMemoModel();
            tabMemoMdl.iTabMemoID = (int)dr["TabMemoID"];
            tabMemoMdl.sTabMemoContents = (string)dr["TabMemoContents"];
            tabMemoMdl.iTabMemoOrder = (int)dr["TabMemoOrder"];
            tabMemoMdl.iModifyDate = (int)dr["ModifyDate"];
            tabMemoMdl.iModifyTime = (int)dr["ModifyTime"];
            listTabMemo.Add(tabMemoMdl);
        }
        Debug.Log("-= END =- SelectTabMemos");
        return listTabMemo;
    }
    // フリーメモの並び順を入れ替え|削除の実行
    public void UpdateTabMemosOrderAndDelete(List<TabMemoModel> listTabMemo)
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        var param = new Dictionary<string, object>();
        List<TabMemoModel> delListTabMemo = new List<TabMemoModel>();
        foreach (TabMemoModel tabMemoModel in listTabMemo)
        {
            param[":p_TabMemoID"] = tabMemoModel.iTabMemoID;
            if(tabMemoModel.flgDel)
            {  // 対象フリーメモ削除
                sdb.ExecuteNonQuery(SQL_D_T_TABMEMOS_ROW, param);
                delListTabMemo.Add(tabMemoModel);
            }
            else
            {  // フリーメモ順番入替
                param[":p_TabMemoOrder"] = tabMemoModel.iTabMemoOrder;
                sdb.ExecuteNonQuery(SQL_U_T_TABMEMOS_ORDER, param);
            }
        }
        foreach (TabMemoModel tabMemoMdl in delListTabMemo)
        {  // 削除リストの内容をリストから削除
            listTabMemo.Remove(tabMemoMdl);
        }
    }
    // フリーメモの更新
    public void UpdateTabMemo(TabMemoModel tabMemoMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_TabMemoID"] = tabMemoMdl.iTabMemoID;
        param[":p_TabMemoContents"] = tabMemoMdl.sTabMemoContents;
        param[":p_ModifyDate"] = tabMemoMdl.iModifyDate;
        param[":p_ModifyTime"] = tabMemoMdl.iModifyTime;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_U_T_TABMEMOS_ROW, param);
    }
    // フリーメモの新規登録
    public int InsertTabMemo(TabMemoModel tabMemoMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_TabMemoContents"] = tabMemoMdl.sTabMemoContents;
        param[":p_ModifyDate"] = tabMemoMdl.iModifyDate;
        param[":p_ModifyTime"] = tabMemoMdl.iModifyTime;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // The order value comes from the INSERT itself, placing the new note first.
        sdb.ExecuteNonQuery(SQL_I_T_TABMEMOS_ROW, param);

        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_TABMEMOS_MAXID, null);
        foreach (DataRow dr in dataTable.Rows)
        {
            // Writes the new ID back into the model as well as returning it.
            tabMemoMdl.iTabMemoID = (int)dr["TabMemoID"];
            break;
        }
        return tabMemoMdl.iTabMemoID;
    }
    // フリーメモの削除
    public void DeleteTabMemo(TabMemoModel tabMemoMdl)
    {
        var param = new Dictionary<string, object>();
        param[":p_TabMemoID"] = tabMemoMdl.iTabMemoID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_D_T_TABMEMOS_ROW, param);
    }

    // 通知日付一覧
    public List<int> GetNotifyDateList()
    {
        var param = new Dictionary<string, object>();
        // Returns distinct advisory and warning dates strictly after today, merged by UNION and
        // sorted ascending, at most 30.
        param[":p_date"] = AppManager.Instance.GetNowYYYYMMDD();

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_NOTIFY_DATELIST, param);
        var listNotifyDate = new List<int>();
        foreach (DataRow dr in dataTable.Rows)
        {
            int wDate = (int)dr["NotifyDate"];
            listNotifyDate.Add(wDate);
        }
        return listNotifyDate;
    }
    //増減値を適用した時にマイナス記号最大値を超えた少数を表示させて入力したときのエラーを回避
    public decimal CheckMinMaxValueAndReturnValue(decimal mVal, decimal mIncr)
    {
        // Adds the increment but keeps the old value when the sum reaches -DF_MAXVALUE or
        // DF_MAXVALUE; with a maximum M, a value of M-1 plus 1 gives M and so stays at M-1.
        decimal mResult = mVal + mIncr;
        if(mResult <= -GlobalDefine.DF_MAXVALUE){  // マイナス値最大値に判定か同じ場合
            mResult = mVal;
        }
        else if(GlobalDefine.DF_MAXVALUE <= mResult){  // プラス値最大値に判定か同じ場合
            mResult = mVal;
        }
        return mResult;
    }
    public static string LimitStrLength(string org, int maxLen)
    {
        // Cuts to the first maxLen UTF-16 code units; shorter strings come back unchanged, and org
        // must not be null.
        if(maxLen < org.Length)
            return org.Substring(0, maxLen);

        return org;
    }
    private string ReplaceSQLLikeWord(string sVal)
    {
        StringBuilder sb = new StringBuilder(sVal);

        // '$' is doubled first so the escapes added for '%' and '_' are not escaped again;
        // "50%_off" becomes "%50$%$_off%", which with ESCAPE '$' matches that literal text
        // anywhere in the column.
        sb.Replace("$","$$");
        sb.Replace("%","$%");
        sb.Replace("_","$_");
        sb.Insert(0, "%");
        sb.Append("%");
        return sb.ToString();
    }
    // プリセットアイコンの読み込み
    public Texture2D GetIconTextureWithID(int iconID, bool isThumb = true, bool doCache = true)
    {
        string strName = iconID.ToString();
        // IDs with fewer than four digits have no icon and return null.
        if(strName.Length < 4)
            return null;
        // Seven or more digits marks a custom icon, matching the sequence seed of 999999 set in
        // CreateTables.
        bool isOrg = (7 <= strName.Length);  // オリジナルアイコンは？
        if(doCache)
        {  // キャッシュ使う場合
            // Cached thumbnails answer thumbnail requests; a full-size request is answered from
            // the cache only for presets, which are stored at one size.
            if(isThumb)
            {  // サムネイルで要求の場合
                if(dicCacheIconImageThumbTexture.ContainsKey(iconID))
                {  // キャッシュにはサムネイル
                    return dicCacheIconImageThumbTexture[iconID];
                }
            }
            else if(!isOrg && dicCacheIconImageThumbTexture.ContainsKey(iconID))
            {  // プリセットはサムネイルで保管
                return dicCacheIconImageThumbTexture[iconID];
            }
        }
        if(isOrg)
        {  // 登録済みイメージを使用
            string filename = GetOrgIconFileName(iconID);
            // A custom ID with no filename in dicCacheOrgIconFileName falls through to the final
            // null; the filename cache must be loaded first.
            if(filename != string.Empty)
            {
                Texture2D texture = GetTextureFromFilepath(filename, isThumb);
                // Only custom thumbnails are cached; full-size custom images are loaded on each
                // call, and the caller owns them.
                if(isThumb && doCache && !dicCacheIconImageThumbTexture.ContainsKey(iconID))
                    dicCacheIconImageThumbTexture.Add(iconID, texture);
                return texture;
            }
        }
        else
        {   // PresetIcons/1/L1101
            // The folder name is the ID without its last three digits: 1101 loads
            // "PresetIcons/1/L1101" and 12345 loads "PresetIcons/12/L12345", from TextAsset
            // resources holding PNG bytes.
            string folder = "PresetIcons/" + strName.Substring(0, strName.Length - 3);
            string path = "L" + strName;
            TextAsset textAsset = Resources.Load(folder+"/"+path, typeof(TextAsset)) as TextAsset;
            if (textAsset == null)
            {
                return null;
            }
            // LoadImage replaces the 1x1 placeholder size with the image's real size.
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            texture.LoadImage(textAsset.bytes);
            // Apply(true, true) builds mipmaps and frees the CPU copy, so later GetPixels calls on
            // this texture are not possible.
            texture.Apply(true, true);
            // Presets are cached whatever size was asked for, which is why full-size preset
            // requests can be served from the thumbnail cache.
            if(doCache && !dicCacheIconImageThumbTexture.ContainsKey(iconID))
                dicCacheIconImageThumbTexture.Add(iconID, texture);
            return texture;
        }
        return null;
    }
    // 助数詞履歴登録
    public void InsertInputHistorySuffix(string s)
    {
        var param = new Dictionary<string, object>();
        param[":p_Numerative"] = s;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // OR REPLACE on the text key refreshes the timestamp of a repeated suffix instead of
        // adding it twice.
        sdb.ExecuteNonQuery(SQL_I_T_HIST_NUMERATIVE_ROW, param);
    }
    // 助数詞履歴取得
    public List<string> GetInputHistorySuffix()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Up to 100 non-empty suffixes, most recently used first.
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_HIST_NUMERATIVE_LIST, null);

        List<string> listHistNumerative = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sNumerative = (string)dr["Numerative"];
            listHistNumerative.Add(sNumerative);
        }
        return listHistNumerative;
    }
    // 日付ラベル登録
    public void InsertInputHistoryDateLabel(string s)
    {
        var param = new Dictionary<string, object>();
        param[":p_DateLavel"] = s;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Same refresh-on-repeat behavior for date labels.
        sdb.ExecuteNonQuery(SQL_I_T_HIST_DATELABEL_ROW, param);
    }
    // 日付ラベル取得
    public List<string> GetInputHistoryDateLabel()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_HIST_DATELABEL_LIST, null);

        List<string> listHistDateLabel = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sHistDateLabel = (string)dr["DateLavel"];
            listHistDateLabel.Add(sHistDateLabel);
        }
        return listHistDateLabel;
    }
    // アイテム名登録
    public void InsertInputHistoryItemName(string s)
    {
        var param = new Dictionary<string, object>();
        param[":p_ItemName"] = s;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Same refresh-on-repeat behavior for item names.
        sdb.ExecuteNonQuery(SQL_I_T_HIST_ITEMNAME_ROW, param);
    }
    // アイテム名取得
    public List<string> GetInputHistoryItemName()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_HIST_ITEMNAME_LIST, null);

        List<string> listHistItemName = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sHistItemName = (string)dr["ItemName"];
            listHistItemName.Add(sHistItemName);
        }
        return listHistItemName;
    }
    // メモ項目名リスト　取得
    public List<string> GetInputHistoryMemoItem()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Memo subjects come from the memos themselves, distinct, newest first, at most 50.
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_MEMO_ITEMNAME_LST, null);

        List<string> listMemoItem = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sMemoItem = (string)dr["MemoItemName"];
            listMemoItem.Add(sMemoItem);
        }
        return listMemoItem;
    }
    // メモ内容リスト　取得
    public List<string> GetInputHistoryMemoValue()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_MEMO_VALUE_LST, null);

        List<string> listMemoValue = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sMemoValue = (string)dr["MemoValue"];
            listMemoValue.Add(sMemoValue);
        }
        return listMemoValue;
    }
    // メモ項目名・メモ内容リスト　取得
    public List<string> GetInputHistoryMemoItemAndValue()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Subjects and values are merged into one column Name with their own timestamps, so the 50
        // newest texts of either kind come back, each text once.
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_MEMO_ITEMVALU_LST, null);

        List<string> listMemoItemVal = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sMemoItemVal = (string)dr["Name"];
            listMemoItemVal.Add(sMemoItemVal);
        }
        return listMemoItemVal;
    }
    // 店名リストの取得
    public List<string> GetInputHistoryStore()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // Store names from price rows, distinct, newest first by dtimeStore, at most 50.
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_PRICE_NOTES_LST, null);

        List<string> listStore = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sStore = (string)dr["PriceStore"];
            listStore.Add(sStore);
        }
        return listStore;
    }
    // 履歴備考リストの取得
    public List<string> GetInputHistoryHistNote()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_HIST_NOTES_LST, null);

        List<string> listHistNote = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string sHistNote = (string)dr["HistNote"];
            listHistNote.Add(sHistNote);
        }
        return listHistNote;
    }

    public void SetOrgIconFileNameDictionary()
    {
        // Clearing first keeps deleted icons out of the cache; IconID is a primary key, so Add
        // never meets a duplicate.
        dicCacheOrgIconFileName.Clear();
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_ORG_ICONS_LIST, null);
        foreach (DataRow dr in dataTable.Rows)
        {
            int iconID = (int)dr["IconID"];
            string filename = (string)dr["ImageFileName"];
            dicCacheOrgIconFileName.Add(iconID, filename);
        }
    }
    // オリジナルアイコンFileName参照
    public string GetOrgIconFileName(int iconID)
    {
        if(dicCacheOrgIconFileName.ContainsKey(iconID))
        {
            return dicCacheOrgIconFileName[iconID];
        }
        return string.Empty;
    }
    public List<KeyValuePair<int, string>> GetOrgIconIDAndFileNameList()
    {
        // A snapshot copy of the cache, so sorting it leaves the dictionary untouched.
        List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>(dicCacheOrgIconFileName);
        list.Sort(
            delegate(KeyValuePair<int, string> a, KeyValuePair<int, string> b) {
                // Ascending by IconID; the subtraction stays in range because the IDs are positive
                // ints.
                return a.Key - b.Key;	// IconID順
            }
        );
        return list;
    }
    // キャッシュが持つテクスチャか（使う側は破棄しない）
    public bool IsCachedIconTexture(Texture texture)
    {
        // Textures in the cache are shared between views; a caller should destroy a texture it
        // received only when this returns false.
        return dicCacheIconImageThumbTexture.ContainsValue(texture as Texture2D);
    }
    // 指定したIconIDサムネイルイメージをキャッシュから削除
    public void RemoveIconThumbTextureFromCacheByIconID(int iconID)
    {
        if(dicCacheIconImageThumbTexture.ContainsKey(iconID))
        {
            // Destroys the cached texture before removing it, so any view still showing it loses
            // the texture.
            Destroy(dicCacheIconImageThumbTexture[iconID]);
            dicCacheIconImageThumbTexture.Remove(iconID);
        }
    }
    // オリジナルアイコンのファイル名を登録
    public void InsertNewOrgIcon(string filename)
    {
        var param = new Dictionary<string, object>();
        param[":p_ImageFileName"] = filename;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_I_T_ORG_ICONS_ROW, param);

        // Reloads the filename cache so the new icon can be found at once.
        SetOrgIconFileNameDictionary();
    }
    // アイコンの履歴登録
    public void InsertHistIcon(int iconID)
    {
        var param = new Dictionary<string, object>();
        param[":p_IconID"] = iconID;

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        sdb.ExecuteNonQuery(SQL_I_T_HIST_ICON_ROW, param);
    }
    // アイコンの履歴参照
    public List<int> GetRecentIconIDList()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_HIST_ICON_LIST, null);

        List<int> listRecentIconID = new List<int>();
        foreach (DataRow dr in dataTable.Rows)
        {
            int wIconID = (int)dr["IconID"];
            listRecentIconID.Add(wIconID);
        }
        return listRecentIconID;
    }
    // アイコンの削除
    public void DeleteOrgIcons(HashSet<int> iconIDs)
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        
        Dictionary<string, object> param = new Dictionary<string, object>();
        foreach (int iconID in iconIDs)
        {
            // ファイル削除
            string filename = GetOrgIconFileName(iconID);
            // The filename is read from the cache before the row is deleted, because the cache is
            // what maps the ID to its files.
            param[":p_IconID"] = iconID;
            sdb.ExecuteNonQuery(SQL_D_T_ORG_ICONS_ROW, param);
            DeleteFile(filename);
            // Deletes the image and its thumbnail; DeleteFile ignores names that have no file.
            DeleteFile(OrgIconThumbFilenamePrefix+filename);
        }
        // Rebuilt after all deletions so removed IDs no longer resolve.
        SetOrgIconFileNameDictionary();
    }
    // アイコンが使われているかチェック
    public void CheckOrgIconsUsing(HashSet<int> iconIDs, HashSet<int> iconIDsUsed, int currentIconID)
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        Dictionary<string, object> param = new Dictionary<string, object>();
        foreach (int iconID in iconIDs)
        {
            // The icon currently chosen in the editor counts as used even if no saved item has it
            // yet.
            if(iconID == currentIconID)
            {  // 現在このアイコンは編集中の為、使われているという通知にする
                iconIDsUsed.Add(iconID);
                continue;
            }
            param[":p_IconID"] = iconID;
            // The count leaves out row 0, so the edit scratch copy alone never marks an icon as
            // used.
            DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_ITEMS_CHK_ORGICON_USED, param);
            foreach (DataRow dr in dataTable.Rows)
            {
                int cnt = (int)dr["CNT"];
                if(0 < cnt){
                    iconIDsUsed.Add(iconID);
                    break;
                }
            }
        }
    }

    // オリジナルアイコン処理

    private string SaveOrgIconPNGImageFromPNGData(byte[] data)
    {
        // Used by migration: reads the stored PNG bytes into a texture and saves it under a fresh
        // name, destroying the textures immediately because this runs inside a coroutine loop.
        Texture2D texture = ReadPng(data);
        return SaveOrgIconPNGImageFromTexture(texture, string.Empty, null, null, true);
    }
    public string SaveOrgIconPNGImageFromTexture(Texture2D texture, string filename, Texture2D textureTrimed = null, Texture2D textureThumb = null, bool isDestroyImmediate=false)
    {
        if(filename == string.Empty)
        {
            // Names are timestamps to the second; when that name exists the counter is appended,
            // so a second save in the same second can become "<stamp>1.png".
            var stamp = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            filename = stamp + ".png";
            // ストレージ書き込み時間が読み込み時間より微妙に遅いのでExistsチェックで対応
            if(SqliteDatabase.ExistsFileForAndroid(filename))
            {
                filenameCounter++;
                filename = stamp + filenameCounter.ToString() + ".png";
            }else{
                filenameCounter = 0;
            }
        }
        string thumbName = OrgIconThumbFilenamePrefix + filename;

        // リサイズして保存
        Texture2D textureResized = (textureTrimed != null) ? textureTrimed : ResampleAndCrop(texture, OrgIconImageSizeWH, OrgIconImageSizeWH);
        // The main image is the trimmed texture when given, otherwise the source center-cropped
        // and resampled to 512 square.
        byte[] pngData = textureResized.EncodeToPNG();

        // Without a supplied thumbnail, one is resampled to 128 square from the trimmed texture if
        // given, else from the source.
        Texture2D textureThumbResized = textureTrimed != null ? textureTrimed : texture;
        if(textureThumb == null)
        {
            textureThumbResized = ResampleAndCrop(textureThumbResized, OrgIconThumbImageSizeWH, OrgIconThumbImageSizeWH);
        }
        else
        {
            textureThumbResized = textureThumb;
        }
        byte[] pngThumbData = textureThumbResized.EncodeToPNG();

        // Both files go into the folder resolved by SqliteDatabase.GetFilePathForAndroid, the same
        // one GetTextureFromFilepath and DeleteFile read.
        File.WriteAllBytes(SqliteDatabase.GetFilePathForAndroid(filename), pngData);
        File.WriteAllBytes(SqliteDatabase.GetFilePathForAndroid(thumbName), pngThumbData);

        // The source, main and thumbnail textures are all destroyed, including textures the caller
        // passed in, so the caller must not use them after this call.
        if(isDestroyImmediate)
        {
            DestroyImmediate(texture);
            DestroyImmediate(textureResized);
            DestroyImmediate(textureThumbResized);
        }
        else
        {
            Destroy(texture);
            Destroy(textureResized);
            Destroy(textureThumbResized);
        }
        return filename;
    }
    // 
    // PNGの生成時の情報をもとに、PNGデータTexture2Dを作成（作成時のW,Hに出力したものでしか使えない）
    // IHDRチャンクの(8,12,16,20byte目から)W/Hのデータを参照して生成する
    private Texture2D ReadPng(byte[] data)
    {
        int width = 0;
        int height = 0;

        // PNG starts with an 8-byte signature, then the IHDR chunk's 4-byte length and 4-byte
        // type, so width begins at byte 16 and height at byte 20.
        int pos = 16;   //ヘッダーシグネチャの16バイト後からIHDRチャンク

        for (int i = 0; i < 4; i++)
        {
            // Big-endian assembly: bytes 00 00 02 00 give 0*256^3 + 0*256^2 + 2*256 + 0 = 512.
            width = width * 256 + data[pos++];
        }
        for (int i = 0; i < 4; i++)
        {
            height = height * 256 + data[pos++];
        }

        Texture2D texture = new Texture2D(width, height);
        // LoadImage decodes the whole PNG into the texture and sizes it to the image.
        texture.LoadImage(data);

        return texture;
    }

    // 指定パスのPNGイメージをTexture2Dとして返却する
    public Texture2D GetTextureFromFilepath(string filename, bool isThumb=false)
    {
        if(isThumb)
        {
            // Thumbnails are the same name with the "Th" prefix.
            filename = OrgIconThumbFilenamePrefix + filename;
        }
        // When the file does not exist the caller still gets a new 1x1 texture rather than null,
        // and owns it.
        Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        if(SqliteDatabase.ExistsFileForAndroid(filename))
        {
            byte[] byteTexture = File.ReadAllBytes(SqliteDatabase.GetFilePathForAndroid(filename));
            texture.LoadImage(byteTexture);
        }
        return texture;
    }
    public Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);
        // Simplifies to 1/targetWidth and 1/targetHeight, the step in normalized texture
        // coordinates per target pixel.
        float incX = (1.0f / (float)source.width) * ((float)source.width / targetWidth);
        float incY = (1.0f / (float)source.height) * ((float)source.height / targetHeight);
        for(int px = 0; px < rpixels.Length; px++) 
        {
          // Target pixel px sits at column px % targetWidth and row px / targetWidth; with a width
          // of 128, px 130 samples at u = 2/128 on row 1.
          rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
        }
        result.SetPixels(rpixels,0);
        result.Apply();
        return result;
    }
    public Texture2D ResampleAndCrop(Texture2D source, int targetWidth, int targetHeight) {
        int sourceWidth = source.width;
        int sourceHeight = source.height;
        float sourceAspect = (float)sourceWidth / sourceHeight;
        float targetAspect = (float)targetWidth / targetHeight;
        int xOffset = 0;
        int yOffset = 0;
        float factor = 1;
        // A wider source keeps its full height and crops the sides; a taller or equal one keeps
        // the full width and crops top and bottom. An 800x600 source to 512x512 gives factor
        // 512/600 and xOffset (800 - 600) * 0.5 = 100, so the middle 600x600 region is used.
        if (sourceAspect > targetAspect) {
            factor = (float)targetHeight / sourceHeight;
            xOffset = (int)((sourceWidth - sourceHeight * targetAspect) * 0.5f);
        } else {
            factor = (float)targetWidth / sourceWidth;
            yOffset = (int)((sourceHeight - sourceWidth / targetAspect) * 0.5f);
        }
        Color32[] data = source.GetPixels32();
        Color32[] resultData = new Color32[targetWidth * targetHeight];
        for (int y = 0; y < targetHeight; y++) {
            for (int x = 0; x < targetWidth; x++) {
                // Each target pixel maps back to source coordinates through the offset and scale,
                // clamped to the last valid row and column so the neighbor lookups stay inside the
                // pixel array.
                var p = new Vector2(Mathf.Clamp(xOffset + x / factor, 0, sourceWidth - 1), Mathf.Clamp(yOffset + y / factor, 0, sourceHeight - 1));
                // bilinear filtering
                var c1 = data[Mathf.FloorToInt(p.x) + sourceWidth * Mathf.FloorToInt(p.y)];
                var c2 = data[Mathf.FloorToInt(p.x) + sourceWidth * Mathf.CeilToInt(p.y)];
                var c3 = data[Mathf.CeilToInt(p.x) + sourceWidth * Mathf.FloorToInt(p.y)];
                var c4 = data[Mathf.CeilToInt(p.x) + sourceWidth * Mathf.CeilToInt(p.y)];
                resultData[x + y * targetWidth] = Color.Lerp(Color.Lerp(c1, c2, p.y), Color.Lerp(c3, c4, p.y), p.x);
            }
        }
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        result.SetPixels32(resultData);
        result.Apply(true);
        return result;
    }
    public Texture2D AlphaAddTexture(Texture2D baseTexture, Texture2D alphaTexture, bool isMini = false){
        Color32[] baseData = baseTexture.GetPixels32();
        Color32[] alphaData = alphaTexture.GetPixels32();

        Debug.Log("AlphaAddTexture() baseData:" + baseData.Length + " alphaData:" + alphaData.Length);

        // The two textures must hold the same number of pixels, otherwise null is returned and
        // nothing is changed.
        if(baseData.Length != alphaData.Length){
            return null;
        }
        for(int idx=0; idx<baseData.Length; idx++){
            // Alphas are multiplied as fractions: base 255 with mask 128 gives 128, and a mask of
            // 0 makes the pixel fully clear.
            baseData[idx].a = (byte)((baseData[idx].a/255f) * (alphaData[idx].a/255f) * 255);
        }
        int imageSizeWH = OrgIconImageSizeWH;
        if(isMini)
            imageSizeWH = OrgIconThumbImageSizeWH;
        // The output is 512 or 128 square, so the base texture must hold exactly that many pixels
        // for SetPixels32 to accept the array.
        Texture2D texture = new Texture2D(imageSizeWH, imageSizeWH, TextureFormat.RGBA32, false);
        texture.SetPixels32(baseData);
        texture.Apply(false);
        return texture;
    }
    // ファイルの削除
    private void DeleteFile(string filename)
    {
        // Names that have no file are ignored, so deleting an icon whose image was never written
        // does not throw.
        if(SqliteDatabase.ExistsFileForAndroid(filename))
        {
            File.Delete(SqliteDatabase.GetFilePathForAndroid(filename));
        }
    }

    // ローカライズ地域化ファイル

    // dicする内容をテーブルに保存
    public void UpdateLocalizeKeyValues(Dictionary<string, string> dicTarget)
    {
        var param = new Dictionary<string, object>();

        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        foreach (KeyValuePair<string, string> kvTarget in dicTarget)
        {
            param[":p_key"]   = kvTarget.Key;
            param[":p_value"] = kvTarget.Value;
    
            // Only keys already in the table change; the in-memory dictionary is reloaded
            // afterwards so GetLocalString returns the new values.
            sdb.ExecuteNonQuery(SQL_U_T_LOCALIZE_ROW, param);
        }
        SetLocalStringDictionary();
    }
    // ローカルストリングテーブルを読み込み
    public void SetLocalStringDictionary()
    {
        dicLocalStr.Clear();
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        // If the table holds fewer rows than the 183 keys expected, InitLocalizeTable adds the
        // defaults and calls this method again to load the table.
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_LOCALIZE_ALL, null);
        // キー総数の確認 不足してたら再生成
        if(dataTable.Rows.Count < 183){ // LocalString.csのキー数
            InitLocalizeTable();
        }else{
            foreach (DataRow dr in dataTable.Rows)
            {
                string key = (string)dr["key"];
                string sValue = (string)dr["value"];
                dicLocalStr.Add(key, sValue);
            }
        }
    }
    // 地域化設定リスト　取得
    public List<KeyValuePair<string, string>> GetListLocalString()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_LOCALIZE_ALL, null);

        // Rows come back in odr order, the order the defaults were inserted.
        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string key = (string)dr["key"];
            string sValue = (string)dr["value"];
            KeyValuePair<string, string> kvp = new KeyValuePair<string, string>(key, sValue);
            list.Add(kvp);
        }
        return list;
    }
    // 地域化管理テーブルの初期生成
    void InitLocalizeTable()
    {
        Debug.Log("InitLocalizeTable");
        var dicLocalize = GetDefaultLocalizeKeyValuePair();
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);

        var param = new Dictionary<string, object>();
        // odr numbers the keys from 1 in the order they appear in the default dictionary.
        int odr = 1;
        foreach (KeyValuePair<string, string> kv in dicLocalize)
        {
            param[":p_key"]   = kv.Key;
            param[":p_value"] = kv.Value;
            param[":p_odr"]   = odr;

            // OR IGNORE leaves existing keys and their edited values untouched, so only the keys
            // not yet present are added.
            sdb.ExecuteNonQuery(SQL_I_T_LOCALIZE_ROW, param);
            odr++;
        }
        // Reloads dicLocalStr from the now complete table.
        SetLocalStringDictionary();
    }
    public Dictionary<string, string> GetDefaultLocalizeKeyValuePair()
    {
        Dictionary<string, string> kv = new Dictionary<string, string>();
        // Japanese defaults when AppManager.IsJP, English otherwise; both branches must add the
        // same keys so switching language keeps the key count that SetLocalStringDictionary
        // checks, and Dictionary.Add throws on a repeated key.
        if(AppManager.IsJP){
            // --------- 共通 --------
            kv.Add("OK",            "OK");
            kv.Add("Cancel",        "キャンセル");
            kv.Add("Edit",          "編集");
            kv.Add("Done",          "完了");
            kv.Add("No",            "いいえ");
            kv.Add("Yes",           "はい");
            kv.Add("Close",         "閉じる");
            kv.Add("Delete",        "削除");
            kv.Add("Clear",         "クリア");
            kv.Add("Back",          "戻る");
            kv.Add("Revert",        "元に戻す");
            // --------- 一覧・入力・情報 --------
            kv.Add("Menu_List / Input",   "一覧 / 入力");
            kv.Add("Menu_Check",    "チェック");
            kv.Add("Menu_Notes",    "メモ");
            kv.Add("Menu_Search",   "検索");
            kv.Add("Menu_Settings", "設定");
            kv.Add("CHK_date",      "日付");
            kv.Add("CHK_num",       "数");
            kv.Add("iCloud", "iCloud");
            kv.Add("Device", "デバイス");
            // --------- 検索オプション画面 --------
            kv.Add("Search Options", "検索条件");
            kv.Add("Search", "検索");
            kv.Add("Name :", "名前 :");
            kv.Add("Date :", "日付 :");
            kv.Add("not set", "未設定");
            kv.Add("Quantity :", "数 :");
            kv.Add("Notes :", "メモ :");
            kv.Add("Shop :", "店名 :");
            kv.Add("Updated :", "更新日 :");
            // --------- メモ・設定 --------
            kv.Add("Notes", "メモ");
            kv.Add("Settings", "設定");
            // General
            kv.Add("General", "一般");
            kv.Add("Root Group Name", "最上位グループ名");
            kv.Add("Group Name", "グループ名");
            kv.Add("Default Date Label", "日付ラベル初期値");
            kv.Add("Expiration Date", "賞味期限");
            kv.Add("Default Group Icon", "グループアイコン初期値");
            kv.Add("Default Item Icon", "アイテムアイコン初期値");
            kv.Add("Default Suffix", "助数詞の初期値");
            kv.Add("Suffix", "助数詞");
            kv.Add("Default Range", "数量範囲の初期値");
            kv.Add("or less", "以下");
            kv.Add("or more", "以上");
            kv.Add("less", "未満");
            kv.Add("Confirm deletion of group", "グループ削除時の確認");
            kv.Add("Delete Group Message", "グループに含まれている全てのアイテムを削除します。");
            kv.Add("Screen Lock", "画面ロック");
            kv.Add("Display Settings for Grid", "グリッド表示時の表示項目設定");
            kv.Add("Clear date values when 0", "数が０の時、日付をクリア");
            kv.Add("Copy date to warning date", "日付を注意、警告日にコピー");
            kv.Add("Show badge on App icon", "バッジをアプリアイコンに表示");
            // Notification
            kv.Add("Notification", "通知");
            kv.Add("None", "なし");
            kv.Add("Launch", "起動時のみ");
            kv.Add("Resume", "再開毎");
            kv.Add("Passcode (4 digit) :", "パスコード (数字４桁) :");
            kv.Add("Screen Locked", "画面ロック中");
            kv.Add("Wrong Passcode", "パスコードエラー");
            // List
            kv.Add("Insert new item", "アイテムの追加位置");
            kv.Add("First", "先頭");
            kv.Add("Last", "最後");
            kv.Add("Share", "シェア");
            kv.Add("Screenshot", "画面コピー");
            kv.Add("Text", "文字");
            kv.Add("Both", "両方");
            // Localization
            kv.Add("Localization", "日付書式、言語設定");
            kv.Add("Date Order", "年月日順序");
            kv.Add("YMD", "年月日");
            kv.Add("MDY", "月日年");
            kv.Add("DMY", "日月年");
            kv.Add("Date Delimiter", "日付区切文字");
            kv.Add("Suppress zero in date output", "日付の前ゼロを除去");
            kv.Add("Decimal Point", "小数点");
            kv.Add("TranslationTable", "言語変換表");
            // Database
            kv.Add("Database", "データベース");
            kv.Add("Save Location", "保存先");
            kv.Add("Database Save Location", "データベースの保存先");
            kv.Add("Current Save Location :", "現在の保存先 :");
            // Increase / Decrease
            kv.Add("Increase / Decrease", "増減値");
            kv.Add("Number", "数");
            kv.Add("Incr/Decr", "増減値");
            kv.Add("Syncing ...", "同期中 ...");
            kv.Add("processing...", "処理中 ...");
            // --------- 編集 --------
            kv.Add("Input History", "入力履歴");
            kv.Add("Current", "現在");
            kv.Add("Attention", "注意");
            kv.Add("Warning", "警告");
            kv.Add("New Item", "新しいアイテム");
            kv.Add("New Group", "新しいグループ");
            kv.Add("Edit Item", "アイテムの編集");
            kv.Add("Edit Group", "グループの編集");
            // Item
            kv.Add("Seg_History", "履歴");
            kv.Add("Seg_Price", "価格");
            kv.Add("Seg_Notes", "メモ");
            kv.Add("Show All", "全て表示");
            kv.Add("Change Group", "グループ変更");
            kv.Add("Label :", "ラベル :");
            kv.Add("Attention :", "注意日 :");
            kv.Add("Warning :", "警告日 :");
            kv.Add("Date-Time :", "日時 :");
            kv.Add("Incr/Decr :", "増減 :");
            kv.Add("Current :", "現在 :");
            kv.Add("Shop", "店名");
            kv.Add("Price", "価格");
            kv.Add("Subject", "項目名");
            kv.Add("Description", "内容");
            // Icon
            kv.Add("Change Icon", "アイコン変更");
            // Info
            kv.Add("Number of Items", "グループのアイテム数");
            kv.Add("Number of Warnings", "注意、警告のアイテム数");
            kv.Add("Number of Warning Dates", "注意日、警告日のアイテム数");
            kv.Add("Item Name", "アイテム名");
            kv.Add("Date Label", "日付ラベル");
            kv.Add("Date", "日付");
            kv.Add("Current Value", "現在値");
            kv.Add("Filename :", "ファイル名 :");
            // --------- アイコン --------
            kv.Add("Preset Icons", "用意されている");
            kv.Add("Custom", "オリジナル");
            kv.Add("Recent", "最近使った");
            // Icon Known
            kv.Add("Change", "変更");
            kv.Add("Cannot Delete Icon Message", "使用中のアイコンは削除できません");
            kv.Add("Upper limit error message", "100件以上は表示できません");
            kv.Add("Change Save Location Message", "データベースの保存先を変更してもよろしいですか？");
            // ChooseIconPanel
            kv.Add("Choose Icon", "アイコンの選択");
            // Add
            kv.Add("Category", "カテゴリー");
            kv.Add("Add Custom Icon", "オリジナルアイコンの追加");
            kv.Add("Edit Custom Icon", "オリジナルアイコンの編集");
            kv.Add("shape :", "形状 :");
            kv.Add("add photo :", "画像追加 :");
            // --------- アイコンライン幅設定 --------
            kv.Add("Grid-line of Icon in List View", "リスト表示時のアイコン枠線");
            kv.Add("Grid-line of Cell in Grid View", "グリッド表示時のセルの枠線");
            kv.Add("Grid-line of Icon in Icon View", "アイコン選択時のアイコン枠線");
            // --------- 省エネモード設定 --------
            kv.Add("Energy Saving Mode", "省エネモード");
            // --------- それ他 --------
            kv.Add("Check My Inventory", "うちメモをチェック！");
            // --------- 月週旧版アイコン --------
            kv.Add("Set initial values", "初期値を設定する");
            kv.Add("Download old version icons", "旧版のアイコンはこちら (ブラウザを起動します)");
            // --------- プリセットカテゴリー --------
            kv.Add("IconCategory_1", "シンボル");
            kv.Add("IconCategory_2", "場所");
            kv.Add("IconCategory_3", "収納");
            kv.Add("IconCategory_4", "家庭用消耗品");
            kv.Add("IconCategory_5", "飲み物");
            kv.Add("IconCategory_6", "調味料");
            kv.Add("IconCategory_7", "野菜、きのこ、果物");
            kv.Add("IconCategory_8", "肉、魚、貝");
            kv.Add("IconCategory_9", "お菓子、食品");
            kv.Add("IconCategory_10", "卵、乳製品");
            kv.Add("IconCategory_11", "米、パン");
            kv.Add("IconCategory_12", "文房具");
            kv.Add("IconCategory_13", "化粧品");
            kv.Add("IconCategory_14", "薬");
            kv.Add("IconCategory_15", "衣類");
            kv.Add("IconCategory_16", "かばん、靴、装身具");
            kv.Add("IconCategory_17", "家庭装飾品、家庭用品");
            kv.Add("IconCategory_18", "台所用品");
            kv.Add("IconCategory_19", "電化製品");
            kv.Add("IconCategory_20", "PC機器");
            kv.Add("IconCategory_21", "スポーツ");
            kv.Add("IconCategory_22", "乗り物");
            kv.Add("IconCategory_23", "その他");
            // --------- カレンダーラベル --------
            kv.Add("Sun", "日");
            kv.Add("Mon", "月");
            kv.Add("Tue", "火");
            kv.Add("Wed", "水");
            kv.Add("Thu", "木");
            kv.Add("Fri", "金");
            kv.Add("Sat", "土");
            kv.Add("Month 1", "1月");
            kv.Add("Month 2", "2月");
            kv.Add("Month 3", "3月");
            kv.Add("Month 4", "4月");
            kv.Add("Month 5", "5月");
            kv.Add("Month 6", "6月");
            kv.Add("Month 7", "7月");
            kv.Add("Month 8", "8月");
            kv.Add("Month 9", "9月");
            kv.Add("Month 10", "10月");
            kv.Add("Month 11", "11月");
            kv.Add("Month 12", "12月");
            // --------- 該当件数配下文言 --------
            kv.Add("results (singular suffix)", "件");
            kv.Add("results (plural suffix)", "件");
            // --------- Links --------
            kv.Add("Links", "リンク");
            // Link captions only; the link targets are not part of this table.
            kv.Add("Link NorvaVo", "サンプルスタジオ(株) ウェブサイトへ");
            kv.Add("Link PaidVersion", "有料版の「うちメモ」はこちら");
            kv.Add("Link FreeVersion", "無料版の「うちメモ LT」はこちら");
        }else{
            // --------- 共通 --------
            kv.Add("OK",            "OK");
            kv.Add("Cancel",        "Cancel");
            kv.Add("Edit",          "Edit");
            kv.Add("Done",          "Done");
            kv.Add("No",            "No");
            kv.Add("Yes",           "Yes");
            kv.Add("Close",         "Close");
            kv.Add("Delete",        "Delete");
            kv.Add("Clear",         "Clear");
            kv.Add("Back",          "Back");
            kv.Add("Revert",        "Revert");
            // --------- list,check,memo,search,settings --------
            kv.Add("Menu_List / Input",  "List / Input");
            kv.Add("Menu_Check",  "Check");
            kv.Add("Menu_Notes",  "Notes");
            kv.Add("Menu_Search", "Search");
            kv.Add("Menu_Settings", "Settings");
            kv.Add("CHK_date", "date");
            kv.Add("CHK_num", "num.");
            kv.Add("iCloud", "iCloud");
            kv.Add("Device", "Device");
            // --------- SearchOPt --------
            kv.Add("Search Options", "Search Options");
            kv.Add("Search", "Search");
            kv.Add("Name :", "Name :");
            kv.Add("Date :", "Date :");
            kv.Add("not set", "not set");
            kv.Add("Quantity :", "Quantity :");
            kv.Add("Notes :", "Notes :");
            kv.Add("Shop :", "Shop :");
            kv.Add("Updated :", "Updated :");
            // --------- Notes / Settings --------
            kv.Add("Notes", "Notes");
            kv.Add("Settings", "Settings");
            // General
            kv.Add("General", "General");
            kv.Add("Root Group Name", "Root Group Name");
            kv.Add("Group Name", "Group Name");
            kv.Add("Default Date Label", "Default Date Label");
            kv.Add("Expiration Date", "Expiration Date");
            kv.Add("Default Group Icon", "Default Group Icon");
            kv.Add("Default Item Icon", "Default Item Icon");
            kv.Add("Default Suffix", "Default Suffix");
            kv.Add("Suffix", "Suffix");
            kv.Add("Default Range", "Default Range");
            kv.Add("or less", "or less");
            kv.Add("or more", "or more");
            kv.Add("less", "less");
            kv.Add("Confirm deletion of group", "Confirm deletion of group");
            kv.Add("Delete Group Message", "All items in this group are deleted.");
            kv.Add("Screen Lock", "Screen Lock");
            kv.Add("Display Settings for Grid", "Display Settings for Grid");
            kv.Add("Clear date values when 0", "Clear date values when 0");
            kv.Add("Copy date to warning date", "Copy date to warning date");
            kv.Add("Show badge on App icon", "Show badge on App icon");
            // Notification
            kv.Add("Notification", "Notification");
            kv.Add("None", "None");
            kv.Add("Launch", "Launch");
            kv.Add("Resume", "Resume");
            kv.Add("Passcode (4 digit) :", "Passcode (4 digit) :");
            kv.Add("Screen Locked", "Screen Locked");
            kv.Add("Wrong Passcode", "Wrong Passcode");
            // List
            kv.Add("Insert new item", "Insert new item");
            kv.Add("First", "First");
            kv.Add("Last", "Last");
            kv.Add("Share", "Share");
            kv.Add("Screenshot", "Screenshot");
            kv.Add("Text", "Text");
            kv.Add("Both", "Both");
            // Localization
            kv.Add("Localization", "Localization");
            kv.Add("Date Order", "Date Order");
            kv.Add("YMD", "YMD");
            kv.Add("MDY", "MDY");
            kv.Add("DMY", "DMY");
            kv.Add("Date Delimiter", "Date Delimiter");
            kv.Add("Suppress zero in date output", "Suppress zero in date output");
            kv.Add("Decimal Point", "Decimal Point");
            kv.Add("TranslationTable", "TranslationTable");
            // Database
            kv.Add("Database", "Database");
            kv.Add("Save Location", "Save Location");
            kv.Add("Database Save Location", "Database Save Location");
            kv.Add("Current Save Location :", "Current Save Location :");
            // Increase / Decrease
            kv.Add("Increase / Decrease", "Increase / Decrease");
            kv.Add("Number", "Number");
            kv.Add("Incr/Decr", "Incr/Decr");
            kv.Add("Syncing ...", "Syncing ...");
            kv.Add("processing...", "processing...");
            // --------- Items --------
            kv.Add("Input History", "Input History");
            kv.Add("Current", "Current");
            kv.Add("Attention", "Attention");
            kv.Add("Warning", "Warning");
            kv.Add("New Item", "New Item");
            kv.Add("New Group", "New Group");
            kv.Add("Edit Item", "Edit Item");
            kv.Add("Edit Group", "Edit Group");
            // Item
            kv.Add("Seg_History", "History");
            kv.Add("Seg_Price", "Price");
            kv.Add("Seg_Notes", "Notes");
            kv.Add("Show All", "Show All");
            kv.Add("Change Group", "Change Group");
            kv.Add("Label :", "Label :");
            kv.Add("Attention :", "Attention :");
            kv.Add("Warning :", "Warning :");
            kv.Add("Date-Time :", "Date-Time :");
            kv.Add("Incr/Decr :", "Incr/Decr :");
            kv.Add("Current :", "Current :");
            kv.Add("Shop", "Shop");
            kv.Add("Price", "Price");
            kv.Add("Subject", "Subject");
            kv.Add("Description", "Description");
            // Icon
            kv.Add("Change Icon", "Change Icon");
            // Info
            kv.Add("Number of Items", "Number of Items ");
            kv.Add("Number of Warnings", "Number of Warnings ");
            kv.Add("Number of Warning Dates", "Number of Warning Dates");
            kv.Add("Item Name", "Item Name");
            kv.Add("Date Label", "Date Label");
            kv.Add("Date", "Date");
            kv.Add("Current Value", "Current Value");
            kv.Add("Filename :", "Filename :");
            // --------- Icon --------
            kv.Add("Preset Icons", "Preset Icons");
            kv.Add("Custom", "Custom");
            kv.Add("Recent", "Recent");
            // Icon Known
            kv.Add("Change", "Change");
            kv.Add("Cannot Delete Icon Message", "Can't delete icons in use.");
            kv.Add("Upper limit error message", "Can't show more than 100 items");
            kv.Add("Change Save Location Message", "Are you sure you want to change the save location for database?");
            // ChooseIconPanel
            kv.Add("Choose Icon", "Choose Icon");
            // Add
            kv.Add("Category", "Category");
            kv.Add("Add Custom Icon", "Add Custom Icon");
            kv.Add("Edit Custom Icon", "Edit Custom Icon");
            kv.Add("shape :", "shape :");
            kv.Add("add photo :", "add photo :");
            // --------- Icon Linewidth --------
            kv.Add("Grid-line of Icon in List View", "Grid-line of Icon in List View");
            kv.Add("Grid-line of Cell in Grid View", "Grid-line of Cell in Grid View");
            kv.Add("Grid-line of Icon in Icon View", "Grid-line of Icon in Icon View");
            // --------- Energy Saving Mode --------
            kv.Add("Energy Saving Mode", "Energy Saving Mode");
            // --------- NEW --------
            kv.Add("Check My Inventory", "Check My Inventory");
            // --------- new old icon --------
            kv.Add("Set initial values", "Set initial values");
            kv.Add("Download old version icons", "Download old version icons (open web browser)");
            // --------- Icon Caregory Name --------
            kv.Add("IconCategory_1", "Symbol");
            kv.Add("IconCategory_2", "Place");
            kv.Add("IconCategory_3", "Storage");
            kv.Add("IconCategory_4", "Household Commodity");
            kv.Add("IconCategory_5", "Drinks");
            kv.Add("IconCategory_6", "Seasonings");
            kv.Add("IconCategory_7", "Vegetables, Fruits");
            kv.Add("IconCategory_8", "Fleshes, Shellfishes");
            kv.Add("IconCategory_9", "Snacks, Packaged Food");
            kv.Add("IconCategory_10", "Eggs, Dairies");
            kv.Add("IconCategory_11", "Rice, Bread");
            kv.Add("IconCategory_12", "Stationery");
            kv.Add("IconCategory_13", "Cosmetics");
            kv.Add("IconCategory_14", "Medicines");
            kv.Add("IconCategory_15", "Clothes");
            kv.Add("IconCategory_16", "Bags, Shoes, Accessories");
            kv.Add("IconCategory_17", "Ornaments, Housewares");
            kv.Add("IconCategory_18", "Kitchen Goods");
            kv.Add("IconCategory_19", "Appliances");
            kv.Add("IconCategory_20", "PC, Computer Peripherals");
            kv.Add("IconCategory_21", "Sports Goods");
            kv.Add("IconCategory_22", "Vehicles, Crafts");
            kv.Add("IconCategory_23", "Others");
            // --------- calendar label --------
            kv.Add("Sun", "Sun");
            kv.Add("Mon", "Mon");
            kv.Add("Tue", "Tue");
            kv.Add("Wed", "Wed");
            kv.Add("Thu", "Thu");
            kv.Add("Fri", "Fri");
            kv.Add("Sat", "Sat");
            kv.Add("Month 1", "January");
            kv.Add("Month 2", "February");
            kv.Add("Month 3", "March");
            kv.Add("Month 4", "April");
            kv.Add("Month 5", "May");
            kv.Add("Month 6", "June");
            kv.Add("Month 7", "July");
            kv.Add("Month 8", "August");
            kv.Add("Month 9", "September");
            kv.Add("Month 10", "October");
            kv.Add("Month 11", "November");
            kv.Add("Month 12", "December");
            // --------- Num of items suffix --------
            kv.Add("results (singular suffix)", "item");
            kv.Add("results (plural suffix)", "items");
            // --------- Links --------
            kv.Add("Links", "Links");
            kv.Add("Link NorvaVo", "Go to Example Studio website");
            kv.Add("Link PaidVersion", "Paid Version My Inventory");
            kv.Add("Link FreeVersion", "Free Version My Inventory LT");
        }
        return kv;
    }
    public string GetLocalString(string key)
    {
        // An unknown key returns itself, so a missing translation shows the key text instead of
        // failing.
        if(dicLocalStr.ContainsKey(key))
            return dicLocalStr[key];
        return key;
    }

    // オリジナルアイコンのファイル名一覧取得 (アプリ内 fileSharingEnabled = true 使用時)
    public List<string> SelectOrgIconFilenameList()
    {
        SqliteDatabase sdb = new SqliteDatabase(DBName, false);
        DataTable dataTable = sdb.ExecuteQuery(SQL_S_T_ORGICON_FILENAMES, null);

        List<string> listFilename = new List<string>();
        foreach (DataRow dr in dataTable.Rows)
        {
            string filename = (string)dr["ImageFileName"];
            listFilename.Add(filename);
            // Each custom icon contributes its image name and its "Th" thumbnail name, both as
            // stored in the shared file folder.
            listFilename.Add(OrgIconThumbFilenamePrefix + filename);
        }
        return listFilename;
    }

    // 
    // その他処理
    // 
    public string CommaString(HashSet<int> hash)
    {
        StringBuilder sbn = new StringBuilder(string.Empty);
        foreach (int iVal in hash)
        {
            // Separators go between values only, so {3, 7} becomes "3,7" and an empty set gives
            // "".
            if(0 < sbn.Length)
                sbn.Append(",");

            sbn.Append(iVal.ToString());
        }
        return sbn.ToString();
    }

    public string GetMonthName(int monthNumber)
    {
        // Month names are localization keys "Month 1" to "Month 12", so 3 returns the text stored
        // for "Month 3".
        return GetLocalString("Month "+monthNumber.ToString());
    }
    // 週ラベルのリストを取得
    public string[] GetWeekNames()
    {
        // These are localization keys, not display text; callers translate them with
        // GetLocalString.
        return new string[]{
            "Sun",
            "Mon",
            "Tue",
            "Wed",
            "Thu",
            "Fri",
            "Sat",
        };
    }
    public string GetTimeString(int hm)
    {
        // HHMM is split by 100 and the minutes padded to two digits: 905 gives "9:05" and 1430
        // gives "14:30".
        int h = hm / 100;
        int m = hm % 100;
        return string.Format("{0}:{1:D2}", h, m);
    }
    public string GetDateShortFormat(int ymd, bool isMD = false)
    {
        // Values below 10000101 cannot be a valid YYYYMMDD date, so 0 and other unset values
        // format as an empty string.
        if(ymd < 10000101)
            return string.Empty;

        DateTime dt = GetDatetimeWithYYYYMMDD(ymd);
        // "%M" and "%d" are the single-character custom formats that drop the leading zero, while
        // "MM" and "dd" keep it.
        string MONTHZS = SettingData.Instance.dateFmtZeroSuppres ? "%M" : "MM";
        string DAYZS   = SettingData.Instance.dateFmtZeroSuppres ? "%d" : "dd";
        string dateSep = SettingData.Instance.dateFmtDelimiter;
        // The month-day form leaves out the year; orders 0 and 1 both print month before day, and
        // order 2 prints day first, so day 5 of month 3 with "/" and zero suppression is "5/3".
        if(isMD)
        {
            switch (SettingData.Instance.dateFmtYMDOrder)
            {
            case 0:  // Y M D
                return string.Format("{0}{1}{2}", dt.ToString(MONTHZS), dateSep, dt.ToString(DAYZS));
            case 1:  // M D Y
                return string.Format("{0}{1}{2}", dt.ToString(MONTHZS), dateSep, dt.ToString(DAYZS));
            case 2:  // D M Y
                return string.Format("{0}{1}{2}", dt.ToString(DAYZS), dateSep, dt.ToString(MONTHZS));
            }
        }
        else
        {
            switch (SettingData.Instance.dateFmtYMDOrder)
            {
            case 0:  // Y M D
                return string.Format("{0}{1}{2}{3}{4}", dt.ToString("yyyy"), dateSep, dt.ToString(MONTHZS), dateSep, dt.ToString(DAYZS));
            case 1:  // M D Y
                return string.Format("{0}{1}{2}{3}{4}", dt.ToString(MONTHZS), dateSep, dt.ToString(DAYZS), dateSep, dt.ToString("yyyy"));
            case 2:  // D M Y
                return string.Format("{0}{1}{2}{3}{4}", dt.ToString(DAYZS), dateSep, dt.ToString(MONTHZS), dateSep, dt.ToString("yyyy"));
            }
        }
        return string.Empty;
    }
    // DateTime render
    public DateTime GetDatetimeWithYYYYMMDD(int ymd)
    {
        // year is ymd / 10000, month is the remainder divided by 100, and day is ymd % 100;
        // DateTime throws if the parts do not form a real date.
        int year  = ymd / 10000;
        int month = (ymd - year*10000) / 100;
        int day = ymd % 100;
        return new System.DateTime(year, month, day);
    }
    public DateTime GetDatetimeWithYYYYMMDDandHHMM(int ymd, int hm)
    {
        // Same YYYYMMDD split, with HHMM split by 100 into hour and minute; seconds are always 0.
        int year  = ymd / 10000;
        int month = (ymd - year*10000) / 100;
        int day = ymd % 100;
        int hour = hm / 100;
        int min = hm % 100;
        return new System.DateTime(year, month, day, hour, min, 0);
    }
    public int ChangeYYYYMMDD(int orgYmd, int year, int month, int day)
    {
        int orgYear  = orgYmd / 10000;
        int orgMonth = (orgYmd - orgYear*10000) / 100;
        int orgDay = orgYmd % 100;
        int newYear  = orgYear;
        int newMonth = orgMonth;
        int newDay = orgDay;
        // A value of 0 or less keeps that part of the original date.
        if(0 < year)
            newYear = year;
        if(0 < month)
            newMonth = month;
        if(0 < day)
            newDay = day;
        // The day is clamped to the new month's length, so day 31 moved into a 30-day month
        // becomes 30, and day 29 moved into a February of a non-leap year becomes 28.
        int maxDay = DateTime.DaysInMonth(newYear, newMonth);
        if(maxDay < newDay)  // 31日の翌月のため、月末日に直す。
            newDay = maxDay;
        return newYear * 10000 + newMonth * 100 + newDay;
    }
    public int ChangeTimeHHMM(int orgHM, int hour, int min, int ampm)
    {
        int orgHour  = orgHM / 100;
        int orgMin = orgHM % 100;
        int newHour  = orgHour;
        int newMin = orgMin;
        // Negative values keep the original hour or minute, while 0 is a real value here, unlike
        // ChangeYYYYMMDD.
        if(0 <= hour)
            newHour = hour;
        if(0 <= min)
            newMin = min;
        return newHour * 100 + newMin;
    }
    public int GetYMDFromDatetime(DateTime dt)
    {
        // Packs a DateTime into the YYYYMMDD integer form used by the date columns.
        return dt.Year * 10000 + dt.Month * 100 + dt.Day;
    }

    public void InitAd(){
        // Repeated calls, such as Start on the object kept across scenes, do nothing after the
        // first.
        if(isInitAd)
            return;
        Debug.Log("InitAd()");

        this.InitAdMobAds();

        isInitAd = true;
    }
    void InitAdMobAds()
    {
        Debug.Log("InitializeAdMobAds() Called");
        if(initializedAdMob)
            return;

        // Requests are tagged as child-directed, for the banner here and for each interstitial
        // request.
        AdRequest request = new AdRequest.Builder()
            .TagForChildDirectedTreatment(true)
            .Build();
        // A full-width banner at the bottom, hidden right after loading starts so it appears only
        // when ShowAdMobBanner is called.
        admobBannerView = new BannerView(admobUnitIDBanr, AdSize.SmartBanner, AdPosition.Bottom);
        admobBannerView.OnAdLoaded += OnAdMobAdLoaded;
        admobBannerView.OnAdClosed += OnAdMobAdClosed;
        admobBannerView.OnAdFailedToLoad += this.OnAdFailedToLoad;
        admobBannerView.LoadAd(request);
        admobBannerView.Hide();

        // 初回から２０秒以上起動した場合に１０分おきで表示
        initializedAdMob = true;
        // The first interstitial becomes eligible 20 seconds after setup; ShowAdMobInterstitial
        // then pushes the next eligible time out by 10 minutes.
        dtNextInste = DateTime.Now.AddSeconds(20);
        Debug.Log("Next Inste Datetime:" + dtNextInste);
        RequestAdMobInterstitial();

        Debug.Log("Called InitializeAdMobAds");
    }
    public void OnAdMobAdLoaded(object sender, EventArgs args){
        // The loaded banner is hidden again and only marked ready, leaving its display to
        // ShowAdMobBanner.
        Debug.Log("OnAdMobAdLoaded");
        ((BannerView)sender).Hide();
        isAdMobBanrLoaded = true;
    }
    public void OnAdMobAdClosed(object sender, EventArgs args){
        Debug.Log("OnAdMobAdClosed");
        // A closed banner must load again before ShowAdMobBanner will show it.
        isAdMobBanrLoaded = false;
    }
    public void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Interstitial Failed to load: " + args.Message);
        // Attached to the banner's failure event; it clears the ready flag so the banner is not
        // shown.
        isAdMobBanrLoaded = false;
    }
    public void OnAdMobInterstitialsLoaded(object sender, EventArgs args){
        Debug.Log("OnAdMobInterstitialsLoaded");
    }
    public void OnAdMobInterstitialsOpen(object sender, EventArgs args){
        Debug.Log("OnAdMobInterstitialsOpen");
    }
    public void OnAdMobInterstitialsClose(object sender, EventArgs args){
        Debug.Log("OnAdMobInterstitialsClose");
        // Setting the flag before the request lets RequestAdMobInterstitial detach this handler
        // set from the closed ad before making a new one.
        isAdMobInsteClosed = true;
        RequestAdMobInterstitial();
    }
    public void HideAdMobAds()
    {
        // Before setup no banner exists, so hiding is skipped.
        if(!initializedAdMob)
        {
            return;
        }
        if (admobBannerView != null)
        {
            admobBannerView.Hide();
        }
    }
    public void ShowAdMobBanner(){
        if(!initializedAdMob)
        {
            return;
        }
        // Showing waits for a loaded banner.
        if(!isAdMobBanrLoaded)
        {
            return;
        }
        admobBannerView.Show();
    }
    public bool IsHitInterstitialDisplay()
    {
        if(!initializedAdMob)
        {
            return false;
        }

        // True once the current time has passed dtNextInste; it only reports eligibility and does
        // not show anything.
        if(dtNextInste.CompareTo(DateTime.Now) < 0)
        {
            return true;
        }
        return false;
    }
    void RequestAdMobInterstitial()
    {
        if(!initializedAdMob)
        {
            return;
        }
        // After a close, the old ad's handlers are detached and the flag cleared, so the handlers
        // stay attached only to the new ad and the next request does not detach twice.
        if(isAdMobInsteClosed)
        {
            admobInste.OnAdLoaded -= this.OnAdMobInterstitialsLoaded;
            admobInste.OnAdOpening -= this.OnAdMobInterstitialsOpen;
            admobInste.OnAdClosed -= this.OnAdMobInterstitialsClose;
            isAdMobInsteClosed = false;  // ONADCLOSEDをはさまないで次に移行するとclosedがTrueになり二重にインスタンスが作られてしまう
        }
        // Any previous interstitial is destroyed before its replacement is created.
        if(admobInste != null)
        {
            admobInste.Destroy();
            admobInste = null;
        }

        // Each request builds a new interstitial, attaches the three handlers and starts loading
        // it.
        admobInste = new InterstitialAd(admobUnitIDInste);
        admobInste.OnAdLoaded += OnAdMobInterstitialsLoaded;
        admobInste.OnAdOpening += OnAdMobInterstitialsOpen;
        admobInste.OnAdClosed += OnAdMobInterstitialsClose;

        AdRequest request = new AdRequest.Builder()
            .TagForChildDirectedTreatment(true)
            .Build();
        admobInste.LoadAd(request);
    }
    public void ShowAdMobInterstitial(){
        if(!initializedAdMob)
        {
            return;
        }
        // An ad that has not finished loading is skipped without moving the next eligible time.
        if(admobInste.IsLoaded())
        {
            admobInste.Show();
            // After a show, the next interstitial becomes eligible 10 minutes later.
            dtNextInste = DateTime.Now.AddMinutes(10);
        }
    }
}
