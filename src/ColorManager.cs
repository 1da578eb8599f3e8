/*
 * Supplies UI colors by role and theme: a single persistent ColorManager keeps one serialized
 * Color array per role, OnEnable stacks those arrays into a jagged table whose row order follows
 * ColorType, and GetColor reads the row given by the enum value and the column given by the theme
 * ID from SettingData.Instance. Any lookup it cannot serve yields Color.clear rather than an
 * error, whether SettingData is missing or the row or theme column is out of range. The table must
 * exist before the first lookup, so callers depend on this object's Awake and OnEnable having
 * already run.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    /// <summary>
    /// Each value's integer is its row in clList, so the order here and the order of the array list
    /// in OnEnable must match exactly; inserting a value in the middle shifts every later row and
    /// needs the matching array inserted at the same position.
    /// </summary>
    public enum ColorType
    {
        // 画面の背景色
        Background = 0,
        // ダイアログの背景色
        DialogBG,
        // ダイアログ全体の背景色（周辺部分含めて色を変える場合にこっち使う）
        DialogOutBG,
        // 枠線
        Border,
        // 文字色1
        Text1,
        // 文字色2
        Text2,
        // 白い文字
        TextW,
        // ボタン
        Button,
        // セグメントボタン
        SegmentBtnOn,
        SegmentBtnOff,
        SegmentBtnPressed,
        SegmentFontOn,
        SegmentFontOff,
        // ダウンロードバー
        Progress,
        // ヘッダ／フッタの背景色（カレンダー画面とかの）
        HeaderFooterBG,
        // セルの背景色
        CellBG,
        // 印
        Mark,
        // 文字色3
        Text3,
        PlaceHolderText,

        // セグメントボタン（白ベースのを入れたくて）
        Segment2BtnOn,
        Segment2BtnOff,
        Segment2BtnPressed,
        Segment2FontOn,
        Segment2FontOff,

        // ここから下先頭2文字がButtonはボタンのカラーに使用する色
        // T1/T2/T3にはTextカラーに使う
        // ボタンBump系のボタン文字色
        ButtonBumpNormal,
        ButtonBumpImp,
        ButtonDialogAction,

        // カレンダー画面で使うボタンと文字色
        TextCalenderNormal,
        TextCalenderOther,
        TextCalenderSun,
        TextCalenderSat,
        CellCalenderNormal,
        CellCalenderSelected,
        CellCalenderToday,

        // 通知文字色
        Attention,
        Warning,
        // 00/06画面ポップアップ
        ButtonForPop,
        ButtonForPopSelected,

        // on/offボタンのカラー
        OnOffButtonOn,
        OnOffButtonKnob,
        OnOffButtonBase,

        // 回数閲覧画面の日付のボタンカラー
        TextPlus,
        TextMinus,
        Text4,
        // カレンダー画面の日付けセルカラー（カレンダーのは特別表現する）
        CellSelected,
        CellBGForEdit,

        // セパレーター
        Sepalater,
        // バッジ背景
        BadgeBG,
        // 背景色が白の時に使う
        Button2,
        // 回数編集の数値部分の背景
        NumsBG,
        // もっと薄いボタンカラー
        Button3,
        // 通知センターの自動判定ボタン
        Button4,
        // ほとんど白(回数編集の文字が乗る背景色)
        BG2,
        ButotnBG,
        CheckMark,

        // 回数編集のエリア背景色
        AreaDateBG,
        AreaCurrentBG,
        AreaAdvBG,
        AreaWarnBG,

        // -+頻度用ボタン
        MinusButton,
        PlusButton,
        MinusPlusBtnText,

        // セグメントボタン（設定画面のヘッダ／閲覧画面）
        SegButnForegroundHeader,
        SegButnBackgroundHeader,
        SegButnPressedHeader,
        SegButnForegroundText,
        SegButnBackgroundText,
        VwSegButnForegroundHeader,
        VwSegButnBackgroundHeader,
        VwSegButnPressedHeader,
        VwSegButnForegroundText,
        VwSegButnBackgroundText,




    }
    /// <summary>
    /// Each array holds one color per theme, indexed by the theme ID; arrays may differ in length,
    /// and a theme ID past an array's end makes that role return Color.clear. Space only adds a gap
    /// between groups in the Inspector.
    /// </summary>
    [Space(20f)]
    [SerializeField] Color[] clBackground;
    [SerializeField] Color[] clDialogBG;
    [SerializeField] Color[] clDialogOutBG;
    [SerializeField] Color[] clBorder;
    [SerializeField] Color[] clText1;
    [SerializeField] Color[] clText2;
    [SerializeField] Color[] clTextW;
    [SerializeField] Color[] clButton;
    [Space(20f)]
    [SerializeField] Color[] clSegBtnOn;
    [SerializeField] Color[] clSegBtnOff;
    [SerializeField] Color[] clSegBtnPressed;
    [SerializeField] Color[] clSegFontOn;
    [SerializeField] Color[] clSegFontOff;
    [SerializeField] Color[] clProgress;
    [Space(20f)]
    [SerializeField] Color[] clHeaderFooterBG;
    [SerializeField] Color[] clCellBG;
    [Space(20f)]
    [SerializeField] Color[] clMark;
    [SerializeField] Color[] clText3;
    [SerializeField] Color[] clPlaceHolderText;
    [Space(20f)]
    [SerializeField] Color[] clSeg2BtnOn;
    [SerializeField] Color[] clSeg2BtnOff;
    [SerializeField] Color[] clSeg2BtnPressed;
    [SerializeField] Color[] clSeg2FontOn;
    [SerializeField] Color[] clSeg2FontOff;
    [Space(20f)]
    [SerializeField] Color[] clButtonBumpNormal;
    [SerializeField] Color[] clButtonBumpImp;
    [SerializeField] Color[] clButtonDialogAction;
    [Space(20f)]
    [SerializeField] Color[] clTextCalenderNormal;
    [SerializeField] Color[] clTextCalenderOther;
    [SerializeField] Color[] clTextCalenderSun;
    [SerializeField] Color[] clTextCalenderSat;
    [SerializeField] Color[] clCellCalenderNormal;
    [SerializeField] Color[] clCellCalenderSelected;
    [SerializeField] Color[] clCellCalenderToday;
    [Space(20f)]
    [SerializeField] Color[] clAttention;
    [SerializeField] Color[] clWarning;
    [SerializeField] Color[] clButtonForPop;
    [SerializeField] Color[] clButtonForPopSelected;
    [Space(20f)]
    [SerializeField] Color[] clOnOffButtonOn;
    [SerializeField] Color[] clOnOffButtonKnob;
    [SerializeField] Color[] clOnOffButtonBase;
    [Space(20f)]
    [SerializeField] Color[] clTextPlus;
    [SerializeField] Color[] clTextMinus;
    [SerializeField] Color[] clText4;
    [SerializeField] Color[] clCellSelected;
    [SerializeField] Color[] clCellBGForEdit;
    [Space(20f)]
    [SerializeField] Color[] clSeparater;
    [SerializeField] Color[] clBadgeBG;
    [SerializeField] Color[] clButton2;
    [SerializeField] Color[] clNumsBG;
    [SerializeField] Color[] clButton3;
    [SerializeField] Color[] clButton4;
    [SerializeField] Color[] clBG2;
    [SerializeField] Color[] clButtonBG;
    [SerializeField] Color[] clCheckMark;
    [Space(20f)]
    [SerializeField] Color[] clDateAreaBG;
    [SerializeField] Color[] clCurrentAreaBG;
    [SerializeField] Color[] clAdvAreaBG;
    [SerializeField] Color[] clWarnAreaBG;
    [Space(20f)]
    [SerializeField] Color[] clMinusBtn;
    [SerializeField] Color[] clPlusBtn;
    [SerializeField] Color[] clMinusPlusBtnText;
    [Space(20f)]
    [SerializeField] Color[] clSegButnForegroundHeader;
    [SerializeField] Color[] clSegButnBackgroundHeader;
    [SerializeField] Color[] clSegButnPressedHeader;
    [SerializeField] Color[] clSegButnForegroundText;
    [SerializeField] Color[] clSegButnBackgroundText;
    [SerializeField] Color[] clVwSegButnForegroundHeader;
    [SerializeField] Color[] clVwSegButnBackgroundHeader;
    [SerializeField] Color[] clVwSegButnPressedHeader;
    [SerializeField] Color[] clVwSegButnForegroundText;
    [SerializeField] Color[] clVwSegButnBackgroundText;


    /// <summary>
    /// Built in OnEnable, right after Awake, so it is ready before any other object's Start; a
    /// GetColor call from another object's Awake would still fail on clList.Length.
    /// </summary>
    private Color[][]  clList;

    /// <summary>
    /// Set by the first instance to reach Awake and not cleared anywhere in this class; other
    /// scripts reach the palette through it.
    /// </summary>
    public static ColorManager Instance { get; private set; }
    public static bool isNoChange = false;

    private void Awake()
    {
        Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAwake ColorManager");
        // A second ColorManager, for example one placed in a later scene, destroys its whole
        // GameObject and leaves Instance pointing at the first one.
        if (Instance != null)
        {
            // Object.Destroy takes effect at the end of the frame, so the duplicate's own OnEnable
            // still runs once and builds a table that is never read through Instance.
            Object.Destroy(this.gameObject);
            return;
        }
        Instance = this;
        // Keeps the palette alive across scene loads so Instance stays valid.
        Object.DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Runs after Awake and again each time the component is re-enabled, rebuilding the table from
    /// the serialized fields; the table holds references to the field arrays, so changing an
    /// element is seen by later lookups, but assigning a new array to a field is not until the next
    /// rebuild.
    /// </summary>
    void OnEnable()
    {
        Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAwake Start");

        // Row i must be the array for ColorType value i: Text1 is 4 and lands on clText1 at index
        // 4, CheckMark is 54 and lands on clCheckMark; a missing or swapped entry silently returns
        // another role's colors.
        clList = new Color[][] {
            clBackground,
            clDialogBG,
            clDialogOutBG,
            clBorder,
            clText1,
            clText2,
            clTextW,
            clButton,
            clSegBtnOn,
            clSegBtnOff,
            clSegBtnPressed,
            clSegFontOn,
            clSegFontOff,
            clProgress,
            clHeaderFooterBG,
            clCellBG,
            clMark,
            clText3,
            clPlaceHolderText,
            clSeg2BtnOn,
            clSeg2BtnOff,
            clSeg2BtnPressed,
            clSeg2FontOn,
            clSeg2FontOff,
            clButtonBumpNormal,
            clButtonBumpImp,
            clButtonDialogAction,
            clTextCalenderNormal,
            clTextCalenderOther,
            clTextCalenderSun,
            clTextCalenderSat,
            clCellCalenderNormal,
            clCellCalenderSelected,
            clCellCalenderToday,
            clAttention,
            clWarning,
            clButtonForPop,
            clButtonForPopSelected,
            clOnOffButtonOn,
            clOnOffButtonKnob,
            clOnOffButtonBase,
            clTextPlus,
            clTextMinus,
            clText4,
            clCellSelected,
            clCellBGForEdit,
            clSeparater,
            clBadgeBG,
            clButton2,
            clNumsBG,
            clButton3,
            clButton4,
            clBG2,
            clButtonBG,
            clCheckMark,
            clDateAreaBG,
            clCurrentAreaBG,
            clAdvAreaBG,
            clWarnAreaBG,
            clMinusBtn,
            clPlusBtn,
            clMinusPlusBtnText,
            clSegButnForegroundHeader,
            clSegButnBackgroundHeader,
            clSegButnPressedHeader,
            clSegButnForegroundText,
            clSegButnBackgroundText,
            clVwSegButnForegroundHeader,
            clVwSegButnBackgroundHeader,
            clVwSegButnPressedHeader,
            clVwSegButnForegroundText,
            clVwSegButnBackgroundText,
        };
    }

    /// <summary>
    /// Looks up the color for a role in the current theme. For example, with theme ID 1,
    /// GetColor(ColorType.Text1) returns clList[4][1], the second color in clText1.
    /// </summary>
    public Color GetColor(ColorType clType)
    {
        // The theme is read from SettingData on every call, so a theme change takes effect on the
        // next lookup without rebuilding anything here.
        SettingData settingData = SettingData.Instance;
        if (settingData == null)
        {
            Debug.Log("SettingData.Instance is NULL");
            return Color.clear;
        }

        int id = settingData.GetThemeColorID();

        int iRow = (int)clType;
        // The row test runs first so clList[iRow] is only indexed when that row exists; with theme
        // ID 2 and a two-element clBorder array, id equals Length and the call returns Color.clear
        // instead of throwing.
        if ((iRow >= clList.Length) || (id >= clList[iRow].Length))
        {
            return Color.clear;
        }

        return clList[iRow][id];
    }
}
