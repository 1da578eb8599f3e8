/*
 * Holds app-wide constants: list limits, animation times, item and mode codes, the largest
 * accepted decimal value, display label arrays and small enums.
 */
using UnityEngine;


public class GlobalDefine
{
    public const string         DF_NONE_STRVALUE                = "---";

    public const string         DF_ICON_CATEGORY_KEY            = "IconCategory_";
    public const int            DF_ICON_CATEGORY_NUM            = 23;   // NoneIcon含む、Noneは生成のみ先頭番号0

    public const int            DF_HIST_LIST_LIMIT              = 30;
    public const int            DF_PRICE_LIST_LIMIT             = 30;
    public const int            DF_MEMO_LIST_LIMIT              = 30;
    public const int            DF_CHECK_LIST_LIMIT             = 100;
    public const int            DF_SEARCH_LIST_LIMIT            = 100;

    /// <summary>
    /// Unlike the const fields above, these static readonly values are fields read at run time
    /// rather than values copied into each place that uses them.
    /// </summary>
    public static readonly float      DF_ANITIME_MOVE_PAGE      = 0.35f;
    public static readonly float      DF_ANITIME_MOVE_BGPAGE    = 0.5f;
    public static readonly float      DF_ANITIME_MOVE_OVPAGE    = 0.3f;
    public static readonly float      DF_ANITIME_MOVE_BGCOLOR   = 0.25f;
    public static readonly float      DF_ANITIME_DIALOG_SHOW    = 0.15f;
    public static readonly float      DF_ANITIME_DIALOG_HIDE    = 0.15f;
    public static readonly float      DF_ANITIME_DIALOG_MOVE    = 0.2f;

    /// <summary>
    /// DF_ITEMTYPE_ITEM shares its value 0 with ItemType.ITEM below.
    /// </summary>
    public static readonly int        DF_ITEMTYPE_ITEM          = 0;
    public static readonly int        DF_ITEMTYPE_FOLDER        = 1;
    /// <summary>
    /// The mode values 0, 1 and 2 line up by position with DF_MORE_FEWER_TEXTS, so
    /// DF_MORE_FEWER_TEXTS[DF_MODE_MORE] is "or more".
    /// </summary>
    public static readonly int        DF_MODE_FEWER             = 0;
    public static readonly int        DF_MODE_MORE              = 1;
    public static readonly int        DF_MODE_MIMAN             = 2;

    /// <summary>
    /// Seven integer digits and three decimal places; the m suffix keeps it an exact decimal rather
    /// than a binary float.
    /// </summary>
    public static readonly decimal    DF_MAXVALUE               = 9999999.999m;
    public static readonly string[]   DF_MORE_FEWER_TEXTS       = { "or less", "or more", "less"};
    public static readonly string[]   DF_SCREEN_LOCK_TEXTS      = { "None", "Launch", "Resume"};
    /// <summary>
    /// Nine labels, so any index into this array must stay within 0 to 8.
    /// </summary>
    public static readonly string[]   DF_DISP_SETTING_GRID_TEXTS    = { "Group Name", "Number of Items", "Number of Warnings", "Number of Warning Dates", "Item Name", "Date Label", "Date", "Current Value", "Suffix"};
    public static readonly string     DF_NONE_DATE = "---";

    // アイテム種別 (DF_ITEMTYPE_*)
    public enum ItemType
    {
        ITEM                     = 0,
    }

    // 切り抜き形状 (trim-shape segment index)
    public enum TrimShapeType
    {
        NoTrim                   = 0,
        CircleTrim               = 1,
    }

    // アイコン種別
    public enum IconType
    {
        PresetIcons                  = 0x00,     // 既存アイコン
        OrginalIcons                 = 0x01,     // オリジナルアイコン
        RecentIcons                  = 0x02,     // 直近アイコン
    }

    // 付加情報
    public enum SubInfo
    {
        History                  = 0x00,     // 履歴
        Price                    = 0x01,     // 価格
        Memo                     = 0x02,     // メモ
    }
}
