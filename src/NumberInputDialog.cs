using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class NumberInputDialog : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvBG;         //!< BG canvas

    [SerializeField]
    private SegmentController segmentInputType; //!< input mode segment view

    [SerializeField]
    private GameObject objContentNumber; //!< content to input number

    [SerializeField]
    private GameObject objContentSuffix; //!< content to input suffix

    [SerializeField]
    private GameObject objDisplayNumber; //!< display number to input

    [SerializeField]
    private GameObject objDisplayIncrDecr; //!< display number to increment/decrement

    [SerializeField]
    private Text textCapt;             //!< dialog capiton text

    [SerializeField]
    private Text textValue;            //!< value of number to input

    [SerializeField]
    private InputField inputSuffix;    //!< input area of suffix text

    [SerializeField]
    private Text textIncrDecr;            //!< value of number to increment/decrement

    [SerializeField]
    private Button btnMoreFewer;            //!< button of More Fewer

    [SerializeField]
    private Text textMoreFewer;            //!< value text of More Fewer

    [SerializeField]
    private float fPosXTextValueNormal;   //!< X pos of textValue with normal input mode

    [SerializeField]
    private float fPosXTextValueMoreFewerMode;    //!< X pos of textValue with MoreFewer input mode

    [SerializeField]
    private Text textDot = null;        //!< Dot letter

    private bool isStarted = false;     //!< flag finish Start()

    private bool isInitEndShowDialog = false;     //!< flag Init End Show Dialog

    private Action<NumberDialogModel> callbackChoose;      //!< Callback function of OK button
    private Action callbackCancel;                         //!< Callback function of Cancel button

    private NumberDialogModel dialogMdl;           //!< data source for NumberDialogModel

    /// <summary>
    /// Stored in hundredths, so 1234 shows as 12.34.
    /// </summary>
    private int currentValue;       //!< For number input Mode  現在の値
    private int currentIncrDecrValue;   //!< For Increment Decrement Mode   入力値
    private int currentInputType;       //!< current input type

    private bool isMoreFewerMode;       //!< More Fewer input mode

    private bool isMultiInputMode;      //!< Multi input Mode

    private decimal minVal;    //!< Min value
    private decimal maxVal; //!< max value

    private bool isFirst = false;       //!< For number input Mode  first input
    private bool isFirstIncrDecr = false;     //!< For Increment Decrement Mode   first input

    private string[] sMoreFewerTexts;

    // Start is called before the first frame update
    void Start()
    {
        // flag finished Start()
        this.isStarted = true;

        // hide dialogs
        // set alpha
        this.canvBG.alpha = 0.0f;

        // to disable interaction
        this.canvBG.interactable = false;
        this.canvBG.blocksRaycasts = false;

        this.sMoreFewerTexts = GlobalDefine.DF_MORE_FEWER_TEXTS;

        // Registered in Start; SetArrangement calls the same handler directly for the initial
        // type.
        this.segmentInputType.SetCallbackOnClickSegmentItem(this.CallbackSegInputType);

        // for case call ShowInputDialg before Start
        if (this.isInitEndShowDialog)
        {
            // It occurs when ShowDialog is called before Start
            this.ShowDialog(this.dialogMdl, this.callbackChoose, this.callbackCancel);
        }
        else
        {
            // disable self
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Set Min Max value
    /// </summary>
    /// <param name="min">min value</param>
    /// <param name="max">max value</param>
    public void SetMinMaxValue(decimal min, decimal max)
    {
        this.minVal = min;
        this.maxVal = max;
    }

    //
    //! show number dialog
    //
    public void ShowDialog(NumberDialogModel dialogMdl, Action<NumberDialogModel> callbackChoose, Action callbackCancel)
    {
        // enable self
        this.gameObject.SetActive(true);

        this.dialogMdl = dialogMdl;
        this.currentValue = dialogMdl.iValue;
        this.currentIncrDecrValue = dialogMdl.iIncrDecr;
        this.currentInputType = dialogMdl.iType;

        this.SetMinMaxValue(dialogMdl.mMin, dialogMdl.mMax);

        // Input type 0 and above means the multi-mode segment (0 number, 1 suffix, 2 step); -1
        // means more/fewer; any other negative means plain number.
        this.isMultiInputMode = 0 <= this.currentInputType;

        // whether More Fewer input mode
        this.isMoreFewerMode = (this.currentInputType == -1);

        this.callbackChoose = callbackChoose;
        this.callbackCancel = callbackCancel;

        // check finished Start()
        if (! this.isStarted)
        {
            // Setup stops here and Start replays this call with the stored model and callbacks.
            this.isInitEndShowDialog = true;
            return;
        }

        // The flags are cleared before SetContent, so the MakeNumber calls inside it rebuild the
        // text from the stored values.
        this.isFirst = false;
        this.isFirstIncrDecr = false;

        // The dot key shows the user's decimal separator, while MakeNumber parses with "." in the
        // invariant culture.
        this.textDot.text = SettingData.Instance.decimalPoint;

        this.SetArrangement();

        // set values
        this.SetContent();

        // set alpha
        LeanTween.cancel(this.canvBG.gameObject);
        this.canvBG.alpha = 0.0f;

        // to enable interaction
        this.canvBG.interactable = true;
        this.canvBG.blocksRaycasts = true;

        // show dialog
        LeanTween.alphaCanvas(this.canvBG, 1.0f, GlobalDefine.DF_ANITIME_DIALOG_SHOW);
    }

    //
    //! Hide all dialog
    //
    private void HideDialog()
    {
        LeanTween.alphaCanvas(this.canvBG, 0.0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete(() =>
        {
            // to disable interaction
            this.canvBG.interactable = false;
            this.canvBG.blocksRaycasts = false;

            // disable self
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Setting Arrangement
    /// </summary>
    private void SetArrangement()
    {
        RectTransform rt = this.textValue.GetComponent<RectTransform>();
        Vector2 v2 = rt.anchoredPosition;

        if (this.isMultiInputMode)
        {
            // for multiple input mode
            this.textCapt.gameObject.SetActive(false);
            this.segmentInputType.gameObject.SetActive(true);
            this.btnMoreFewer.gameObject.SetActive(false);

            v2.x = this.fPosXTextValueNormal;

            // callback in segment
            this.segmentInputType.SetSelectedItem(this.currentInputType);
            // Called directly, because SetSelectedItem alone is not shown to fire the segment
            // callback.
            this.CallbackSegInputType(this.currentInputType);
        }
        else if(this.isMoreFewerMode)
        {
            this.textCapt.gameObject.SetActive(true);
            this.segmentInputType.gameObject.SetActive(false);
            this.btnMoreFewer.gameObject.SetActive(true);

            v2.x = this.fPosXTextValueMoreFewerMode;

            this.objContentNumber.SetActive(true);
            this.objContentSuffix.SetActive(false);
            this.objDisplayNumber.SetActive(true);
            this.objDisplayIncrDecr.SetActive(false);
        }
        else
        {
            this.textCapt.gameObject.SetActive(true);
            this.segmentInputType.gameObject.SetActive(false);
            this.btnMoreFewer.gameObject.SetActive(false);

            v2.x = this.fPosXTextValueNormal;

            this.objContentNumber.SetActive(true);
            this.objContentSuffix.SetActive(false);
            this.objDisplayNumber.SetActive(true);
            this.objDisplayIncrDecr.SetActive(false);
        }

        rt.anchoredPosition = v2;


    }

    /// <summary>
    /// set values
    /// </summary>
    private void SetContent()
    {
        if (this.isMultiInputMode)
        {
            this.segmentInputType.SetSelectedItem(this.currentInputType);
            this.SetIntIncrDecrValueToText();

            this.MakeNumber(string.Empty, true);
            // Set after MakeNumber has cleared it, so the first key press replaces the shown value
            // instead of appending to it.
            this.isFirstIncrDecr = true;
        }

        if (this.isMoreFewerMode)
        {
            this.SetMoreFewer();
        }

        this.textCapt.text = dialogMdl.sCapt;
        this.SetIntValueToText();
        this.MakeNumber(string.Empty);
        // Same as above for the main value: the first digit starts a new number.
        this.isFirst = true;

        this.SetSuffixText();
    }


    /// <summary>
    /// Callback segment input type
    /// </summary>
    /// <param name="n"></param>
    private void CallbackSegInputType(int n)
    {
        if (this.isMultiInputMode)
        {
            this.currentInputType = n;

            if (this.currentInputType == 0)
            {
                // number
                this.objContentNumber.SetActive(true);
                this.objContentSuffix.SetActive(false);
                this.objDisplayNumber.SetActive(true);
                this.objDisplayIncrDecr.SetActive(false);
            }
            else if(this.currentInputType == 1)
            {
                // suffix
                this.objContentNumber.SetActive(false);
                this.objContentSuffix.SetActive(true);
                this.objDisplayNumber.SetActive(false);
                this.objDisplayIncrDecr.SetActive(false);
            }
            else if(this.currentInputType == 2)
            {
                // incr decr
                this.objContentNumber.SetActive(true);
                this.objContentSuffix.SetActive(false);
                this.objDisplayNumber.SetActive(false);
                this.objDisplayIncrDecr.SetActive(true);
            }
        }

    }


    /// <summary>
    /// set int value to text
    /// </summary>
    private void SetIntValueToText(string txt = "")
    {
        if (txt.Length == 0)
        {
            // Converts hundredths to the shown form: -150 gives "-1.5" and 100 gives "1", since
            // "0.##" drops trailing zeros.
            decimal d = this.currentValue / 100.00m;
            this.textValue.text = d.ToString("0.##", CultureInfo.InvariantCulture);
        }
        else
        {
            // Raw text is kept while typing, so an entry like "3." or "3.0" is not collapsed to
            // "3".
            this.textValue.text = txt;
        }

        // replace dot
        this.textValue.text = DataManager.Instance.ReplaceDecimalPoint(this.textValue.text);
    }

    /// <summary>
    /// set int Incr Decr value to text
    /// </summary>
    private void SetIntIncrDecrValueToText(string txt = "")
    {
        if (txt.Length == 0)
        {
            decimal d = this.currentIncrDecrValue / 100.00m;
            this.textIncrDecr.text = d.ToString("0.##", CultureInfo.InvariantCulture);
        }
        else
        {
            this.textIncrDecr.text = txt;
        }

        // replace dot
        this.textIncrDecr.text = DataManager.Instance.ReplaceDecimalPoint(this.textIncrDecr.text);
    }

    /// <summary>
    /// Is include dot
    /// </summary>
    /// <param name="s"></param>
    /// <returns>true = include</returns>
    private bool IsIncludeDot(string s)
    {
        // Searches for the user's separator, since the text shown on screen already has it
        // substituted.
        return 0 <= s.IndexOf(SettingData.Instance.decimalPoint);
    }

    /// <summary>
    /// Check ends with ".0"
    /// </summary>
    /// <param name="s">check string</param>
    /// <returns>true = exists</returns>
    private bool IsDotZero(string s)
    {
        // Compares with a literal "." because it is given MakeNumber's normalized string, not the
        // shown text.
        if (2 <= s.Length && s.Substring(s.Length - 2, 2) == ".0")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Check ends openDot digit
    /// </summary>
    /// <param name="s">check string</param>
    /// <returns>true = over</returns>
    private bool Is2DigitAfterDotValueText(string s)
    {
        // ".00"
        if (3 <= s.Length && s.IndexOf(SettingData.Instance.decimalPoint) == s.Length - 3)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Event On click cancel botton
    /// </summary>
    public void OnClickClose()
    {
        if (this.callbackCancel != null)
        {
            this.callbackCancel();
        }

        this.HideDialog();
    }

    /// <summary>
    /// Event On click OK botton
    /// </summary>
    public void OnClickOK()
    {
        if (this.callbackChoose != null)
        {
            // Values are written back only when an OK callback exists; the suffix is written
            // separately in EndEditSuffix.
            this.dialogMdl.iValue = this.currentValue;
            this.dialogMdl.iIncrDecr = this.currentIncrDecrValue;
            this.callbackChoose(this.dialogMdl);
        }

        this.HideDialog();
    }

    /// <summary>
    /// Is Main Value Input Mode
    /// </summary>
    /// <returns>true = main Value input</returns>
    private bool IsMainValueInputMode()
    {
        // The main value is edited when not in multi mode, or when the segment is on number; in
        // multi mode types 1 and 2 edit the step value.
        return !this.isMultiInputMode || this.currentInputType == 0;
    }

    /// <summary>
    /// Event On click number button
    /// </summary>
    public void OnClickNumber(int n)
    {
        if (this.IsMainValueInputMode())
        {
            // Main number input
            
            // check input range
            if (! this.isFirst && this.Is2DigitAfterDotValueText(this.textValue.text))
            {
                return;
            }

            this.MakeNumber(n.ToString());
        }
        else
        {
            // Increment Decrement input

            // check input range
            if (!this.isFirstIncrDecr && this.Is2DigitAfterDotValueText(this.textIncrDecr.text))
            {
                return;
            }

            this.MakeNumber(n.ToString(), true);
        }
    }

    /// <summary>
    /// Event On click clear button
    /// </summary>
    public void OnClickClear()
    {
        // set initial
        if (this.IsMainValueInputMode())
        {
            // Clears isFirst so MakeNumber reads "0" from the text instead of resetting from the
            // old value.
            this.textValue.text = "0";
            this.isFirst = false;
            this.MakeNumber(string.Empty);
        }
        else
        {
            this.textIncrDecr.text = "0";
            this.isFirstIncrDecr = false;
            this.MakeNumber(string.Empty, true);
        }
    }

    /// <summary>
    /// Event On click Plus Minus button
    /// </summary>
    public void OnClickPlusMinus()
    {
        if (this.IsMainValueInputMode())
        {
            // Sign change keeps the hundredths scale; MakeNumber then checks min and max and may
            // put the previous value back.
            this.currentValue = -1 * this.currentValue;
            this.SetIntValueToText();
            this.isFirst = false;
            this.MakeNumber(string.Empty);
        }
        else
        {
            this.currentIncrDecrValue = -1 * this.currentIncrDecrValue;
            this.SetIntIncrDecrValueToText();
            this.isFirstIncrDecr = false;
            this.MakeNumber(string.Empty, true);
        }
    }

    /// <summary>
    /// When press dot button
    /// </summary>
    public void OnClickDot()
    {
        if (this.IsMainValueInputMode())
        {
            if (this.IsIncludeDot(this.textValue.text))
            {
                return;
            }

            this.MakeNumber(".");
        }
        else
        {
            if (this.IsIncludeDot(this.textIncrDecr.text))
            {
                return;
            }

            this.MakeNumber(".", true);
        }
    }


    /// <summary>
    /// Make number
    /// </summary>
    /// <param name="sVal"></param>
    private void MakeNumber(string sVal, bool isIncrDecr = false)
    {
        string sText = isIncrDecr ? this.textIncrDecr.text : this.textValue.text;    //!< current number string

        // Normalizes to "." so decimal.TryParse with the invariant culture can read it.
        sText = sText.Replace(SettingData.Instance.decimalPoint, ".");

        Debug.Log("text:" + sText);

        bool isCurrentFirst = isIncrDecr ? this.isFirstIncrDecr : this.isFirst;

        // 今までの値、0スタート
        string sPrev = isCurrentFirst ? "0" : sText;


        string sNew = string.Empty;    // 計算後の値

        // 初回入力は0クリア
        if (isIncrDecr)
        {
            this.isFirstIncrDecr = false;
        }
        else
        {
            this.isFirst = false;
        }

        bool isDot = sVal == ".";

        // A leading zero is replaced, so typing 5 gives "5" and not "05", while the dot gives
        // "0.".
        if (sPrev == "0")
        {
            // 初期値で0の場合
            if (sVal == "0")
            {
                sNew = "0";    // 0と入力
            }
            else if (isDot)
            {
                sNew = "0.";  // .
            }
            else
            {
                sNew = sVal;   // others
            }
        }
        else
        {
            // add value
            sNew = sPrev + sVal;
        }

        Debug.Log(sNew);

        decimal dec = 0;

        // If parsing fails, dec stays 0 and the value becomes zero.
        decimal.TryParse(sNew, NumberStyles.Number, CultureInfo.InvariantCulture, out dec);

        // Example: "12.34" gives 1234; more than two decimals cannot reach here because input is
        // blocked, and the rest is truncated toward zero.
        long val = (long)(dec * 100);

        // min max
        if (dec < this.minVal)
        {
            // Out of range input keeps the previous value, but the typed text may still be shown
            // through the raw-text path below.
            val = isIncrDecr ? this.currentIncrDecrValue : this.currentValue;
        }

        if (this.maxVal < dec)
        {
            val = isIncrDecr ? this.currentIncrDecrValue : this.currentValue;
        }

        if (isIncrDecr)
        {
            this.currentIncrDecrValue = (int)val;

            // Raw text is kept after a dot or a trailing ".0", which a formatted number would
            // drop.
            this.SetIntIncrDecrValueToText(isDot || this.IsDotZero(sNew) ? sNew : string.Empty);
        }
        else
        {
            this.currentValue = (int)val;

            this.SetIntValueToText(isDot || this.IsDotZero(sNew) ? sNew : string.Empty);
        }
    }


    /// <summary>
    /// Set to suffix text
    /// </summary>
    private void SetSuffixText()
    {
        this.inputSuffix.text = this.dialogMdl.sSuffix;
    }

    /// <summary>
    /// End Edit suffix
    /// </summary>
    public void EndEditSuffix()
    {
        this.dialogMdl.sSuffix = this.inputSuffix.text;
    }

    /// <summary>
    /// set text for More Fewer
    /// </summary>
    private void SetMoreFewer()
    {
        // iMode indexes the text array and must lie in range; it wraps in OnClickMoreFewer.
        this.textMoreFewer.text = DataManager.Instance.GetLocalString(this.sMoreFewerTexts[this.dialogMdl.iMode]);
    }

    /// <summary>
    /// on click More Fewer
    /// </summary>
    public void OnClickMoreFewer()
    {
        // Cycles through the more/fewer texts, returning to the first after the last.
        this.dialogMdl.iMode++;

        // range over
        if (this.sMoreFewerTexts.Length <= this.dialogMdl.iMode)
        {
            this.dialogMdl.iMode = 0;
        }

        this.SetMoreFewer();
    }


    /// <summary>
    /// Event On clicked press history suffix button
    /// </summary>
    public void OnClickInputHistorySuffix()
    {
        // suffix
        CanvasController canvCnt = GetComponentInParent<CanvasController>();
        // The dialog must sit under a CanvasController in the hierarchy.
        canvCnt.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.SUFFIX, CallbackInputHistoryChoose, null);
    }

    /// <summary>
    /// Callback input history text when choosed
    /// </summary>
    private void CallbackInputHistoryChoose(string s)
    {
        // Writes straight to the model, because setting the input text alone may not trigger
        // EndEditSuffix.
        this.dialogMdl.sSuffix = s;
        this.SetSuffixText();
    }
}
