/*
 * Drives a slide-up calendar picker. ShowDialog stores a date as a YYYYMMDD integer and a
 * callback, fills the month and year labels, tops up the weekday labels and day buttons, and
 * slides the panel up with LeanTween. SetDayButtons lays out six weeks starting on a Sunday and
 * colors each cell for today, the selected date or a day outside the viewed month. Day clicks move
 * the highlight and hand the date to the callback. The arrow handlers change the viewed month or
 * year, kept within 1801 to 2199, and redraw the grid. A ShowDialog that arrives before Start is
 * held until Start runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CalenderController : MonoBehaviour {

#pragma warning disable 649
    [SerializeField] RectTransform rectDialog;
    [SerializeField] Transform    tfContent;

    [SerializeField] Text textMonth;
    [SerializeField] Text textYear;
    
    [SerializeField] GameObject prefabWeekLabel;
    [SerializeField] Transform  tfWeekArea;

    [SerializeField] GameObject prefabDayButton;
    [SerializeField] Transform  tfDayArea;
#pragma warning restore 649

    /// <summary>
    /// Receives the picked date as a YYYYMMDD integer on each day click.
    /// </summary>
    Action<int> CallbackDayChoose;
    bool isStarted = false;
    /// <summary>
    /// Set when ShowDialog runs before Start, so that Start replays the call with the stored date
    /// and callback instead of hiding the object.
    /// </summary>
    bool isInitEndShowDialog = false;
    /// <summary>
    /// The selected date, while selectedMonth and selectedYear are the page being viewed; the
    /// arrows change only the page, so the two can differ.
    /// </summary>
    int  currentYYYYMMDD = 0;
    int  selectedMonth = 0;
    int  selectedYear = 0;
    bool isShown = false;

    Button btnDaySelected = null;
    Button btnToday       = null;

    /// <summary>
    /// ShowDialog activates the object before checking isStarted, which makes Unity run Start and
    /// lets it finish the deferred call.
    /// </summary>
    void Start() {
        isStarted = true;
        if( isInitEndShowDialog ) {
            ShowDialog( currentYYYYMMDD, CallbackDayChoose );
        } else {
            this.gameObject.SetActive( false );
        }
    }

    void SetBaseBottom() {
        rectDialog.anchoredPosition = new Vector2( 0.0f, -(rectDialog.rect.height) );
    }

    public void ShowDialog( int currentYYYYMMDD, Action<int> callback ) {
        this.CallbackDayChoose = callback;
        this.gameObject.SetActive( true );
        this.currentYYYYMMDD = currentYYYYMMDD;
        if( isStarted == false ) {
            isInitEndShowDialog = true;
            return;
        }
        SetArrangement();
        SetContent();

        // When the dialog is already up, the content is redrawn but the slide-in is skipped, so
        // the panel does not jump back below the screen.
        if( isShown ) return;

        // ダイアログ位置セット
        var calcPos = this.rectDialog.anchoredPosition;
        // The panel is first put one panel height below its anchor so the tween to y = 0 slides it
        // up into view.
        calcPos.y = -(this.rectDialog.rect.height);
        this.rectDialog.anchoredPosition = calcPos;

        LeanTween.cancel( rectDialog.gameObject );
        LeanTween.moveY( rectDialog, 0.0f, GlobalDefine.DF_ANITIME_DIALOG_MOVE );
        isShown = true;
    }

    public void HideDialog() {
        if( !isShown ) return;

        // isShown turns false at once, not when the tween ends, so a ShowDialog during the
        // slide-out cancels it and starts a new slide-in.
        LeanTween.moveY( rectDialog, -(this.rectDialog.rect.height), GlobalDefine.DF_ANITIME_DIALOG_MOVE )
            .setOnComplete( ()=>{
                this.gameObject.SetActive( false );
            });

        isShown = false;
    }

    void SetArrangement() {
    }

    void SetContent() {
        DateTime   selectedDT = DataManager.Instance.GetDatetimeWithYYYYMMDD( currentYYYYMMDD );
        selectedMonth   = selectedDT.Month;
        textMonth.text  = DataManager.Instance.GetMonthName( selectedMonth );
        selectedYear    = selectedDT.Year;
        textYear.text   = selectedYear.ToString();

        // 曜日リストの生成、不足分はUI生成
        if( tfWeekArea.childCount != 7 ) {
            for( int i=0; i<6; ++i ) {
                GameObject.Instantiate( prefabWeekLabel, tfWeekArea );
            }
        }

        string[] weekList = DataManager.Instance.GetWeekNames();
        int weekCount = 0;
        var weekTexts = tfWeekArea.GetComponentsInChildren<Text>();
        // Hierarchy order sets each label's weekday: index 0 gets Sunday's color and index 6 gets
        // Saturday's, and the index also picks the name and becomes the object name.
        foreach( Text txt in weekTexts ) {
            txt.color = (weekCount == 0) ? ColorManager.Instance.GetColor(ColorManager.ColorType.TextCalenderSun) :
                        (weekCount == 6) ? ColorManager.Instance.GetColor(ColorManager.ColorType.TextCalenderSat) : ColorManager.Instance.GetColor(ColorManager.ColorType.TextCalenderNormal);
            txt.text = DataManager.Instance.GetLocalString( weekList[weekCount] );
            txt.gameObject.name = weekCount.ToString();
            weekCount++;
        }


        // 日付ボタンの生成、不足分はUI生成
        if( tfDayArea.childCount != 42 ) {
            for( int i=0; i<41; ++i ) {
                GameObject.Instantiate( prefabDayButton, tfDayArea );
            }
        }
        SetDayButtons();
    }

    void SetDayButtons() {
        int todayYYYYMMDD = DataManager.Instance.GetYMDFromDatetime( DateTime.Today );

        DateTime loopDT = new DateTime(selectedYear, selectedMonth, 1);
        int dayOfWeek = (int)loopDT.DayOfWeek;                              // 日=0,月=1,・・・,土=6
        // The grid starts on the Sunday before the 1st. A month starting on Wednesday (3) goes
        // back 3 days; one starting on Sunday goes back a full 7, so the first row holds only days
        // of the previous month.
        int firstAmendDays = (dayOfWeek == 0)?(-7):(-1*dayOfWeek);
        loopDT = loopDT.AddDays( firstAmendDays );
        this.btnToday = null;
        this.btnDaySelected = null;

        var daysBtns  = tfDayArea.GetComponentsInChildren<Button>();
        foreach( Button btn in daysBtns ) {
            btn.onClick.RemoveAllListeners();
            // ymd is declared inside the loop, so each listener captures its own date rather than
            // the last one.
            int ymd = DataManager.Instance.GetYMDFromDatetime( loopDT );
            btn.onClick.AddListener( ()=>{ OnClickDay(ymd,btn); } );
            btn.gameObject.name = ymd.ToString();
            var btnBack = btn.GetComponent<Image>();
            // Selected color takes priority over today's color; today keeps its own color only
            // when it isn't the selected cell, and every other cell is reset to normal.
            if( ymd == todayYYYYMMDD ) {
                btnBack.color     = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderToday );
                this.btnToday     = btn;
            }
            if( ymd == currentYYYYMMDD ) {
                btnBack.color     = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderSelected );
                this.btnDaySelected = btn;
            } else {
                if( this.btnToday != btn ) {
                    btnBack.color     = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderNormal );
                }
            }

            // ラベル変更
            var label = btn.GetComponentInChildren<Text>();
            label.text = loopDT.Day.ToString();
            // 今月以外の日付は、隣の月と分かるように色を変える
            if( loopDT.Month != selectedMonth ) {
                label.color = ColorManager.Instance.GetColor( ColorManager.ColorType.TextCalenderOther );
            } else {
                if( loopDT.DayOfWeek == DayOfWeek.Sunday ) {
                    label.color = ColorManager.Instance.GetColor( ColorManager.ColorType.TextCalenderSun );
                } else if( loopDT.DayOfWeek == DayOfWeek.Saturday ) {
                    label.color = ColorManager.Instance.GetColor( ColorManager.ColorType.TextCalenderSat );
                } else {
                    label.color = ColorManager.Instance.GetColor( ColorManager.ColorType.TextCalenderNormal );
                }
            }
            loopDT = loopDT.AddDays(1);
        }
    }

    public void OnClickDay( int ymd, Button btn ) {
        Debug.Log("OnClickDay:" + ymd );
        // Case where today is also selected: clicking another day sets the old cell to normal, the
        // new cell to selected, then restores today's color on the old cell, since it is the same
        // button.
        if( btnToday != null && btnDaySelected != null && btnToday == btnDaySelected ) {
            if( btn != btnToday ) {
                (this.btnDaySelected.GetComponent<Image>()).color = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderNormal );
                (btn.GetComponent<Image>()).color = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderSelected );
                (this.btnToday.GetComponent<Image>()).color = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderToday );
                this.btnDaySelected = btn;
            } else {
                // 既に今日が選択されているため、何もしない
            }
        } else if( btnToday != null && btnToday == btn ) {
            if( this.btnDaySelected != null ) (this.btnDaySelected.GetComponent<Image>()).color = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderNormal );
            (btn.GetComponent<Image>()).color = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderSelected );
            this.btnDaySelected = btn;
            this.btnToday       = btn;
        } else if( this.btnDaySelected != null && this.btnDaySelected == btn ) {
            // 何もしない
        } else {
            if( this.btnDaySelected != null ) (this.btnDaySelected.GetComponent<Image>()).color = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderNormal );
            (btn.GetComponent<Image>()).color = ColorManager.Instance.GetColor( ColorManager.ColorType.CellCalenderSelected );
            this.btnDaySelected = btn;
        }
        // Stored so that a redraw after an arrow click marks this date again.
        this.currentYYYYMMDD = ymd;

        this.CallbackDayChoose( ymd );
    }

    /// <summary>
    /// Only steps of one month are handled. Example: January (1) with n = -1 gives 0, which becomes
    /// December of the previous year, never earlier than 1801; December plus one becomes January of
    /// the next year, never later than 2199.
    /// </summary>
    public void OnClickMonthArrow( int n ) {
        selectedMonth += n;
        if( selectedMonth < 1 ) {
            selectedMonth = 12;
            selectedYear -= 1;
            if( selectedYear < 1801 ) selectedYear = 1801;
            textYear.text = selectedYear.ToString();
        } else if( 12 < selectedMonth ) {
            selectedMonth = 1;
            selectedYear += 1;
            if( 2199 < selectedYear ) selectedYear = 2199;
            textYear.text = selectedYear.ToString();
        }
        textMonth.text = DataManager.Instance.GetMonthName( selectedMonth );
        SetDayButtons();
    }
    /// <summary>
    /// Years are clamped to 1801 through 2199, and the month stays the same, so the grid shows that
    /// month in the new year.
    /// </summary>
    public void OnClickYearArrow( int n ) {
        selectedYear += n;
        if( selectedYear < 1801 ) {
            selectedYear = 1801;
        } else if( 2199 < selectedYear ) {
            selectedYear = 2199;
        }
        textYear.text = selectedYear.ToString();
        SetDayButtons();
    }
}
