/*
 * Shows one history entry (date, time, signed change, current count and note) in an editable list
 * whose row state comes from BaseItemRow. SetValues stores the model and the click callback;
 * SetContent draws only once Start has run and a model is set. Delete, delete-confirm, grip and
 * reorder events are passed up to the nearest InputItemController among the row's ancestors.
 * Deleting only flags the model and the row; nothing is removed here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class HistoryItemRow : BaseItemRow
{
    [SerializeField] private Text   textDate;
    [SerializeField] private Text   textTime;
    [SerializeField] private Text   textIncrDecr;
    [SerializeField] private Text   textCurrent;
    [SerializeField] private Text   textNote;

    public  HistModel   histMdl;

    private System.Action<HistoryItemRow> CallbackOnClickItem;




    void Start()
    {
        // The base start-up runs before SetContent, whose guard reads isStarted.
        base.Start();

        this.SetContent();
    }

    public void SetValues(HistModel histMdl, System.Action<HistoryItemRow> callback)
    {
        this.histMdl = histMdl;
        this.CallbackOnClickItem = callback;

        this.SetContent();
    }

    public void SetContent()
    {
        if (!this.isStarted)
        {
            return;
        }

        if (this.histMdl == null)
        {
            return;
        }

        base.SetContent();

        this.textDate.text = DataManager.Instance.GetDateShortFormat(this.histMdl.iHistDate, false);
        if (0 < this.histMdl.iHistDate)
        {
            //  date is set => display time.
            this.textTime.text = DataManager.Instance.GetTimeString(this.histMdl.iHistTime);
        }
        else
        {
            //  no date => display none
            this.textTime.text = string.Empty;
        }

        decimal     decIncDec = 0;
        // The stored change text uses the user's decimal mark, and swapping it for "." lets the
        // invariant parse read it. Example: "-1,5" with a comma mark becomes "-1.5", parses as
        // negative and gets the minus color. Text that fails to parse leaves 0 and gets the
        // default color.
        string  strIncDec = this.histMdl.sHistIncDec.Replace(SettingData.Instance.decimalPoint, ".");
        decimal.TryParse(strIncDec, NumberStyles.Number,
            CultureInfo.InvariantCulture, out decIncDec);

        //! set color of inc/dec text by value
        if (0 < decIncDec)
        {
            //  display inc => plus color
            this.textIncrDecr.color = ColorManager.Instance.GetColor(ColorManager.ColorType.TextPlus);
        }
        else if (decIncDec < 0)
        {
            //  display dec => minus color
            this.textIncrDecr.color = ColorManager.Instance.GetColor(ColorManager.ColorType.TextMinus);
        }
        else
        {
            //  display nothing => default color
            this.textIncrDecr.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Text1);
        }
        // The text is shown as stored; only its color depends on the parsed value.
        this.textIncrDecr.text = this.histMdl.sHistIncDec;
        this.textCurrent.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Text3);
        this.textCurrent.text = this.histMdl.sHistNofPics;

        this.textNote.text = this.histMdl.sHistNote;
    }

    public void OnClick()
    {
        // A row already marked for deletion ignores clicks.
        if (this.isDeleting)
        {
            return;
        }

        if (this.isEditMode)
        {
            //! on EditMode, only one item can be editing. 

            //  in DelConfirmMode => nothing
            if (this.isDeleteConfirm)
            {
                //  when select other row while other is in delete confirm => Nothing.
            }
            else
            {
                if (this.CallbackOnClickItem != null)
                {
                    this.CallbackOnClickItem(this);
                }

                //  make selecting the cell!
                this.SetCellSelected(true);
            }
        }
        else
        {
            if (this.CallbackOnClickItem != null)
            {
                this.CallbackOnClickItem(this);
            }
            this.SetCellSelected(true);
        }
    }


    public override void CallDelMarkClicked()
    {
        // The delete mark and the end of confirmation both hand this row to the same
        // SetDelConfirmModeRow call.
        InputItemController  inputItemCtl = base.GetComponentInParent<InputItemController>();
        inputItemCtl.SetDelConfirmModeRow(this);
    }


    public override void CallDeleteButtonClicked()
    {
        InputItemController inputItemCtl = base.GetComponentInParent<InputItemController>();
        // The controller is told to leave confirm mode before the model and row are flagged.
        // SetListEdited is called last, after the flags are set.
        inputItemCtl.SetOffFlagEndDelConfirm();
        this.histMdl.flgDel = true;
        this.isDeleting = true;
        inputItemCtl.SetListEdited();
    }

    public override void CallEndDelConfirm()
    {
        InputItemController inputItemCtl = base.GetComponentInParent<InputItemController>();
        inputItemCtl.SetDelConfirmModeRow(this);
    }

    public override void CallScrollEnable()
    {
        InputItemController inputItemCtl = base.GetComponentInParent<InputItemController>();
        if (inputItemCtl != null)
        {
            // The sibling index gives the row's current position in the list for the grip mode
            // call. This is the only handler that checks whether a controller was found.
            int siblingIndex = this.transform.GetSiblingIndex();
            inputItemCtl.SetGripMode(this.isGripMode, this.rectThis, siblingIndex);
        }
    }

    public override void SetNewOrder(int i)
    {
        // Stores the new position in the model only; the row's transform is not moved here.
        this.histMdl.iHistOrder = i;
    }


}
