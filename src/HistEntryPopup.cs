/*
 * Drives a popup for editing one history entry: its date, time, increment/decrement value, current
 * count and note. ShowPopup keeps the caller's HistModel by reference, copies its fields into
 * histMdlTmp, and fills the inputs from that copy; if Start has not run yet, the show is deferred
 * and Start replays it. The calendar and time dialogs on the CanvasController write picked values
 * straight into the model through callbacks, and the plus/minus buttons step the numeric fields by
 * incrDecr. OK copies the input texts into the model, compares it with the copy and reports
 * whether anything changed; Cancel restores the copy.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class HistEntryPopup : MonoBehaviour
{
    [SerializeField] private GameObject objPopup;
    [SerializeField] private CanvasGroup canvPopup;
    [SerializeField] private Text textDate;
    [SerializeField] private Text textTime;
    [SerializeField] private OnOffButton btnOnOffDateTime;
    [SerializeField] private Image imgBtnDate;
    [SerializeField] private Image imgBtnTime;
    [SerializeField] private InputField inputIncrDecr;
    [SerializeField] private InputField inputCurrent;
    [SerializeField] private InputField inputNotes;

    /// <summary>
    /// Receives the edited model and whether any field differs from the backup taken at show time.
    /// </summary>
    private Action<HistModel, bool> CallbackPopupOK;
    private Action CallbackPopupCancel;
    private CanvasController canvCtrl;
    /// <summary>
    /// Step for the plus/minus buttons; its number of decimal places also sets the output format in
    /// GetValueStringCalcPlusMinus.
    /// </summary>
    private Decimal incrDecr;

    HistModel histMdlTmp = new HistModel();    // 編集前バックアップ
    /// <summary>
    /// Set once Start has run; before that, ShowPopup only records its arguments and sets
    /// isShowStartEnd so that Start repeats the call.
    /// </summary>
    bool isStarted = false;
    private bool isShowStartEnd = false;
    private HistModel histMdl;

    void Start()
    {
        isStarted = true;
        btnOnOffDateTime.SetCallbackOnClick(CallbackDateOnOff);
        // Hides first, so a popup shown before Start is set up again from the recorded arguments.
        HidePopup();

        if (isShowStartEnd)
        {
            ShowPopup(histMdl, CallbackPopupOK, CallbackPopupCancel, canvCtrl, incrDecr);
        }
    }

    /// <summary>
    /// Field-by-field copy into a separate instance, so edits made to histMdl while the popup is
    /// open leave the backup unchanged.
    /// </summary>
    private void CopyToDataMdlTmp()
    {
        histMdlTmp.iHistDate = histMdl.iHistDate;
        histMdlTmp.iHistTime = histMdl.iHistTime;
        histMdlTmp.sHistNote = histMdl.sHistNote;
        histMdlTmp.sHistIncDec = histMdl.sHistIncDec;
        histMdlTmp.sHistNofPics = histMdl.sHistNofPics;
    }

    /// <summary>
    /// Undoes every direct write to histMdl made while the popup was open: picked dates and times,
    /// the current date filled in by the toggle, and plus/minus results.
    /// </summary>
    private void RevertDataMdl()
    {
        histMdl.iHistDate = histMdlTmp.iHistDate;
        histMdl.iHistTime = histMdlTmp.iHistTime;
        histMdl.sHistNote = histMdlTmp.sHistNote;
        histMdl.sHistIncDec = histMdlTmp.sHistIncDec;
        histMdl.sHistNofPics = histMdlTmp.sHistNofPics;
    }

    /// <summary>
    /// Without animation the popup is disabled at once; with animation it stays interactable until
    /// the fade to zero alpha completes.
    /// </summary>
    public void HidePopup(bool withAnime = false)
    {
        if (withAnime == false)
        {
            canvPopup.interactable = false;
            canvPopup.blocksRaycasts = false;
            objPopup.SetActive(false);
            return;
        }
        LeanTween.alphaCanvas(canvPopup, 0.0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete(() =>
        {
            canvPopup.interactable = false;
            canvPopup.blocksRaycasts = false;
            objPopup.SetActive(false);
        });
    }

    public void ShowPopup(HistModel histMdl, Action<HistModel, bool> callbackOK, Action callbackCancel, CanvasController canvCtrl, Decimal incrDecr)
    {
        objPopup.SetActive(true);
        this.histMdl = histMdl;
        CopyToDataMdlTmp();
        CallbackPopupOK = callbackOK;
        CallbackPopupCancel = callbackCancel;
        this.canvCtrl = canvCtrl;
        this.incrDecr = incrDecr;
        if (isStarted == false)
        {
            isShowStartEnd = true;
        }
        else
        {
            // An empty date string counts as no date: both labels show DF_NONE_DATE and the toggle
            // starts off. The time label also checks dateStr, so a time is shown only when there
            // is a date.
            String dateStr = DataManager.Instance.GetDateShortFormat(histMdlTmp.iHistDate, false);
            textDate.text = (dateStr == String.Empty ? GlobalDefine.DF_NONE_DATE : dateStr);
            String timeStr = DataManager.Instance.GetTimeString(histMdlTmp.iHistTime);
            textTime.text = (dateStr == String.Empty ? GlobalDefine.DF_NONE_DATE : timeStr);
            btnOnOffDateTime.SetState(dateStr != String.Empty, true);
            inputIncrDecr.text = histMdlTmp.sHistIncDec;
            inputCurrent.text = histMdlTmp.sHistNofPics;
            inputNotes.text = histMdlTmp.sHistNote;
            // Alpha starts at zero so the fade-in always begins from invisible, and a fade-out still
            // running is dropped.
            LeanTween.cancel(canvPopup.gameObject);
            canvPopup.alpha = 0.0f;
            canvPopup.interactable = true;
            canvPopup.blocksRaycasts = true;
            LeanTween.alphaCanvas(canvPopup, 1f, GlobalDefine.DF_ANITIME_DIALOG_SHOW);
        }
    }

    /// <summary>
    /// Turning on with no stored date (iHistDate 0) fills in the current date and time. Turning off
    /// changes only the labels and closes the pickers; CheckEdited zeroes the model's date and time
    /// at OK.
    /// </summary>
    private void CallbackDateOnOff(Boolean isOn)
    {
        if (isOn)
        {
            if (histMdl.iHistDate == 0)
            {
                AppManager.Instance.GetNowYYYYMMDDtimeHHMM(out histMdl.iHistDate, out histMdl.iHistTime);
            }

            textDate.text = DataManager.Instance.GetDateShortFormat(histMdl.iHistDate, false);
            textTime.text = DataManager.Instance.GetTimeString(histMdl.iHistTime);
        }
        else
        {
            textDate.text = GlobalDefine.DF_NONE_DATE;
            textTime.text = GlobalDefine.DF_NONE_DATE;
            HideCalenderAndTimeDialog();
        }
    }

    /// <summary>
    /// Called by the calendar dialog; the model is updated immediately, and only Cancel undoes it.
    /// </summary>
    private void CallbackDayChoose(Int32 ymd)
    {
        histMdl.iHistDate = ymd;
        textDate.text = DataManager.Instance.GetDateShortFormat(histMdl.iHistDate, false);
    }

    private void CallbackTimeChoose(Int32 hm)
    {
        histMdl.iHistTime = hm;
        textTime.text = DataManager.Instance.GetTimeString(histMdl.iHistTime);
    }

    /// <summary>
    /// Opening the calendar forces the toggle on, because picking a date implies the date is used.
    /// The time dialog is closed first so that only one picker is open, and the button colours mark
    /// the active one.
    /// </summary>
    public void OnClickDateButton()
    {
        btnOnOffDateTime.SetState(true, true);
        CallbackDateOnOff(true);
        canvCtrl.HideTimeInputDialog();
        canvCtrl.ShowCalenderDialog(histMdl.iHistDate, CallbackDayChoose);
        imgBtnDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPopSelected);
        imgBtnTime.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
    }

    /// <summary>
    /// Same as OnClickDateButton, with the roles of the time and calendar dialogs swapped.
    /// </summary>
    public void OnClickTimeButton()
    {
        btnOnOffDateTime.SetState(true, true);
        CallbackDateOnOff(true);
        canvCtrl.HideCalenderDialog();
        canvCtrl.ShowTimeInputDialog(histMdl.iHistTime, CallbackTimeChoose, false);
        imgBtnDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
        imgBtnTime.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPopSelected);
    }

    /// <summary>
    /// Steps from the field's current text rather than the model, so a value that was typed but not
    /// yet saved is the starting point.
    /// </summary>
    public void OnClickIncrDecrMinus()
    {
        histMdl.sHistIncDec = GetValueStringCalcPlusMinus(inputIncrDecr.text, -incrDecr);
        inputIncrDecr.text = histMdl.sHistIncDec;
        HideCalenderAndTimeDialog();
    }

    public void OnClickIncrDecrPlus()
    {
        histMdl.sHistIncDec = GetValueStringCalcPlusMinus(inputIncrDecr.text, incrDecr);
        inputIncrDecr.text = histMdl.sHistIncDec;
        HideCalenderAndTimeDialog();
    }

    public void OnClickCurrentMinus()
    {
        histMdl.sHistNofPics = GetValueStringCalcPlusMinus(inputCurrent.text, -incrDecr);
        inputCurrent.text = histMdl.sHistNofPics;
        HideCalenderAndTimeDialog();
    }

    public void OnClickCurrentPlus()
    {
        histMdl.sHistNofPics = GetValueStringCalcPlusMinus(inputCurrent.text, incrDecr);
        inputCurrent.text = histMdl.sHistNofPics;
        HideCalenderAndTimeDialog();
    }

    /// <summary>
    /// The locale decimal separator becomes '.' so that parsing can use the invariant culture; for
    /// example, with ',' as separator "1,5" parses as 1.5. Text that does not parse gives 0. The
    /// result is formatted with the step's decimal places, then the separator is swapped back.
    /// </summary>
    private String GetValueStringCalcPlusMinus(String s, Decimal mIncr)
    {
        Decimal value = 0;
        s = s.Replace(SettingData.Instance.decimalPoint, ".");
        decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        value = DataManager.Instance.CheckMinMaxValueAndReturnValue(value, mIncr);
        return DataManager.Instance.ReplaceDecimalPoint(value.ToString(DataManager.GetFormatByAfterDotLen(mIncr), CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The backup is restored before hiding, and the cancel callback runs last.
    /// </summary>
    public void OnClickCancel()
    {
        RevertDataMdl();
        HidePopup(true);
        HideCalenderAndTimeDialog();
        CallbackPopupCancel?.Invoke();
    }

    /// <summary>
    /// CheckEdited must run before the callback, because it copies the typed texts into the model
    /// that the callback receives.
    /// </summary>
    public void OnClickOK()
    {
        bool isEdited = CheckEdited();
        CallbackPopupOK?.Invoke(histMdl, isEdited);
        HidePopup(true);
        HideCalenderAndTimeDialog();
    }

    /// <summary>
    /// A toggle that is off zeroes the date and time. The three texts come from the inputs, so
    /// edits that were only typed also count. For example, toggling off a dated entry leaves date
    /// 0, which differs from the backup and counts as an edit. A changed note also sets
    /// flgNotesUpdated.
    /// </summary>
    private bool CheckEdited()
    {
        bool isEdited = false;
        if (btnOnOffDateTime.isOn == false)
        {
            histMdl.iHistDate = 0;
            histMdl.iHistTime = 0;
        }
        histMdl.sHistNote = inputNotes.text;
        histMdl.sHistIncDec = inputIncrDecr.text;
        histMdl.sHistNofPics = inputCurrent.text;

        if (histMdl.iHistDate != histMdlTmp.iHistDate ||
            histMdl.iHistTime != histMdlTmp.iHistTime ||
            histMdl.sHistNote != histMdlTmp.sHistNote ||
            histMdl.sHistIncDec != histMdlTmp.sHistIncDec ||
            histMdl.sHistNofPics != histMdlTmp.sHistNofPics)
        {
            if (histMdl.sHistNote != histMdlTmp.sHistNote)
            {
                histMdl.flgNotesUpdated = true;
            }

            Debug.Log("HHHHHHHHHHHHHHHHHHHHHHH History isEdited");
            isEdited = true;
        }
        return isEdited;
    }

    /// <summary>
    /// Closes both pickers and returns both button colours to unselected; called before every
    /// action other than picking.
    /// </summary>
    public void HideCalenderAndTimeDialog()
    {
        canvCtrl.HideCalenderDialog();
        canvCtrl.HideTimeInputDialog();
        imgBtnDate.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
        imgBtnTime.color = ColorManager.Instance.GetColor(ColorManager.ColorType.ButtonForPop);
    }

    /// <summary>
    /// The chosen memo replaces only the note input text; the model's note is updated at OK.
    /// </summary>
    public void OnClickNotesHist()
    {
        HideCalenderAndTimeDialog();
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.HIST_MEMO, CallbackInputHistoryHistMemoChoose, null);
    }

    private void CallbackInputHistoryHistMemoChoose(String s)
    {
        inputNotes.text = s;
    }

    /// <summary>
    /// Focusing any text input closes the pickers and clears the button highlight.
    /// </summary>
    public void OnFocusNotesInput()
    {
        HideCalenderAndTimeDialog();
    }

    public void OnFocusIncDecInput()
    {
        HideCalenderAndTimeDialog();
    }

    public void OnFocusCurrentInput()
    {
        HideCalenderAndTimeDialog();
    }
}
