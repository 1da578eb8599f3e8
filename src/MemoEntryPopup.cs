using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Memo entry popup
/// </summary>
public class MemoEntryPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject objPopup;		//!< Popup Obj
    [SerializeField]
    private CanvasGroup canvPopup;      //!< Popup CavasGroup
    [SerializeField]
    private InputField inputItemName;   //!< item name Input Field

    [SerializeField]
    private InputField inputValue;      //!< value Input Field

    private Action<MemoModel, bool> CallbackPopupOK;    //!< On click OK callback
    private Action CallbackPopupCancel;                 //!< On click cancel callback
    private CanvasController canvCtrl;  //!< Parent canvas controller class

    private bool isStarted = false;     //!< true = finished Start

    private bool isShowStartEnd = false;        //!< Start am showing popup

    private MemoModel memoMdl;          //!< Data source
    private MemoModel memoMdlTmp = new MemoModel();    //!< Data source in Tmp

    // Start is called before the first frame update
    void Start()
    {
        // Start may run after ShowPopup was already called; the flag must be set before replaying
        // ShowPopup, or the replay would defer itself again and never show.
        isStarted = true;       // set flag

        // Hiding first resets interactable and raycasts, so a deferred show below starts from the
        // same hidden state as a normal one.
        this.HidePopup(false);  // hide popup

        // When ShowPopup before Start
        if (isShowStartEnd)
        {
            // Replays a show that arrived before Start, reusing the stored model and callbacks;
            // fields were only stored then, not pushed into the inputs.
            this.ShowPopup(memoMdl, CallbackPopupOK, CallbackPopupCancel, canvCtrl);
        }
    }

    /// <summary>
    /// Copy to DataMdlTmp form DataMdl
    /// </summary>
    private void CopyToDataMdlTmp()
    {
        // Snapshot of the model as it was on open; Cancel restores from it and CheckEdited
        // compares against it, so it must be taken before any edit.
        this.memoMdlTmp.sMemoItemName = this.memoMdl.sMemoItemName;
        this.memoMdlTmp.sMemoValue = this.memoMdl.sMemoValue;
    }

    /// <summary>
    /// Revert DataMdl form DataMdlTmp
    /// </summary>
    private void RevertDataMdl()
    {
        // Undoes changes written straight into the caller's model, which is shared by reference
        // and not a copy.
        this.memoMdl.sMemoItemName = this.memoMdlTmp.sMemoItemName;
        this.memoMdl.sMemoValue = this.memoMdlTmp.sMemoValue;
    }

    /// <summary>
    /// Hide popup
    /// </summary>
    /// <param name="withAnime">With Anim flag</param>
    public void HidePopup(bool withAnime = false)
    {
        if (withAnime)
        {
            // Interaction is cut only after the fade completes, so the popup still takes taps
            // while fading out.
            LeanTween.alphaCanvas(canvPopup, 0.0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete(() =>
            {
                // to disable interaction
                this.canvPopup.interactable = false;
                this.canvPopup.blocksRaycasts = false;

                // disable
                this.objPopup.SetActive(false);
            });
        }
        else
        {
            // to disable interaction
            this.canvPopup.interactable = false;
            this.canvPopup.blocksRaycasts = false;

            // disable
            this.objPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Show popup
    /// </summary>
    /// <param name="memoMdl">Data source</param>
    /// <param name="callbackOK">On click OK callback</param>
    /// <param name="callbackCancel">On click Cancel callback</param>
    /// <param name="canvCtrl">Parent canvase controller class</param>
    public void ShowPopup(MemoModel memoMdl, Action<MemoModel, bool> callbackOK, Action callbackCancel, CanvasController canvCtrl)
    {
        // enable
        this.objPopup.SetActive(true);

        // set date sources
        this.memoMdl = memoMdl;

        // backup source data
        this.CopyToDataMdlTmp();

        // set callbacks
        this.CallbackPopupOK = callbackOK;
        // Stored even when Start has not run yet, so Start can replay the show with the same
        // arguments.
        this.CallbackPopupCancel = callbackCancel;
        this.canvCtrl = canvCtrl;

        // When ShowPopup before Start
        if (! this.isStarted)
        {
            // Defers the rest of the show; the inputs are filled in only once Start has run.
            this.isShowStartEnd = true;
            return;
        }

        // set text
        this.inputItemName.text = this.memoMdlTmp.sMemoItemName;
        // Inputs are filled from the snapshot, which at this point equals the model.
        this.inputValue.text = this.memoMdlTmp.sMemoValue;

        // set transparent
        LeanTween.cancel(this.canvPopup.gameObject);
        this.canvPopup.alpha = 0.0f;

        // to enable interaction
        this.canvPopup.interactable = true;
        this.canvPopup.blocksRaycasts = true;

        // show popup with anime
        LeanTween.alphaCanvas(canvPopup, 1.0f, GlobalDefine.DF_ANITIME_DIALOG_SHOW);
    }

    /// <summary>
    /// On clicked cancel button
    /// </summary>
    public void OnClickCancel()
    {
        // revert source
        RevertDataMdl();

        // The cancel callback fires right after the fade starts, before the popup is inactive.
        this.HidePopup(true);

        // call Cancel callback
        if (this.CallbackPopupCancel != null)
        {
            this.CallbackPopupCancel();
        }
    }

    /// <summary>
    /// On clicked OK button
    /// </summary>
    public void OnClickOK()
    {
        // Must run before the OK callback: it writes the input text into the model and sets the
        // updated flags that the callback receives.
        bool isEdited = CheckEdited();

        // call OK callback
        if (this.CallbackPopupOK != null)
        {
            this.CallbackPopupOK(memoMdl, isEdited);
        }

        this.HidePopup(true);
    }

    /// <summary>
    /// Check eddited
    /// </summary>
    /// <returns>true = edited</returns>
    private bool CheckEdited()
    {
        bool ret = false;

        // The model is overwritten even when nothing changed; equal text leaves the updated flags
        // untouched.
        this.memoMdl.sMemoItemName = this.inputItemName.text;
        this.memoMdl.sMemoValue = this.inputValue.text;
        if (this.memoMdl.sMemoItemName != this.memoMdlTmp.sMemoItemName 
            || this.memoMdl.sMemoValue != this.memoMdlTmp.sMemoValue)
        {
            // Each flag is only ever set to true here, never cleared, so a flag left over from an
            // earlier edit stays set.
            if (memoMdl.sMemoItemName != this.memoMdlTmp.sMemoItemName) {
                memoMdl.flgItemNameUpdated = true;
            }
            if(memoMdl.sMemoValue != this.memoMdlTmp.sMemoValue) {
                memoMdl.flgValueUpdated = true;
            }

            Debug.Log("HHHHHHHHHHHHHHHHHHHHHHH Memo isEdited");
            ret = true;
        }

        return ret;
    }

    //
    //! Event On clicked press history item button
    //
    public void OnClickItemNameHist() {
        // memo item
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.MEMO_ITEM, this.CallbackInputHistoryItemChoose, null);
    }

    //
    //! Callback input history text when choosed
    //
    private void CallbackInputHistoryItemChoose(string s)
    {
        // Writes only to the input field; the model changes on OK through CheckEdited.
        this.inputItemName.text = s;
    }

    //
    //! Event On clicked press history Value button
    //
    public void OnClickValueHist() {
        // Assumes ShowPopup has run, since canvCtrl is only assigned there.
        canvCtrl.ShowInputHistoryDialog(SelectInputHistoryController.HistoryType.MEMO_VALU, this.CallbackInputHistoryValueChoose, null);
    }

    //
    //! Callback input history text when choosed
    //
    private void CallbackInputHistoryValueChoose(string s)
    {
        this.inputValue.text = s;
    }


}   // MemoEntryPopup
