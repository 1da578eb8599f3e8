/*
 * Shows a modal confirm dialog. ShowDialog fills in localized texts and picks one of two layouts.
 * A coroutine then sizes the dialog after a frame, fades in the backdrop and slides the dialog up.
 * The OK and Cancel handlers slide it back down, deactivate it and invoke the callback stored by
 * the last ShowDialog. A call made before Start only saves its arguments for Start to replay;
 * otherwise Start hides the panel and deactivates the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CommonActionPanelController : MonoBehaviour {

	[SerializeField]
	private CanvasGroup				canvBG;

	//Dialog Panel

	[SerializeField]
	private RectTransform		rectDialog;

	[SerializeField]
	private float				rectMesAndYesBtnMargin;

	[SerializeField]
	private float				rectMessageMargin;

	[SerializeField]
	private RectTransform		rectMessage;

	[SerializeField]
	private RectTransform		rectButtonYes;

	[SerializeField]
	private RectTransform		rectMesAndYesBtn;

	[SerializeField]
	private Text				textMessage;

	[SerializeField]
	private float				sizeDialogNoMessage;

	[SerializeField]
	private GameObject			objButtonYesNoMessage;

	[SerializeField]
	private Text				textYesBtn;

	[SerializeField]
	private Text				textYesBtnNoMessage;

    private	Action				callbackOK;

    private Action				callbackCancel;

	/// <summary>
	/// Set by Start. Until then ShowDialog only records its arguments, because Start would
	/// otherwise reset the backdrop and button objects that ShowDialog sets.
	/// </summary>
	private bool				isStarted = false;

	private	bool				isInitEndShowDialog = false;

	private string				message;

	private string				yesButtonText;

    // Use this for initialization
    void Start () {
		isStarted = true;

		canvBG.alpha = 0.0f;
        canvBG.interactable = false;
        canvBG.blocksRaycasts = false;

		objButtonYesNoMessage.SetActive(false);
		rectMesAndYesBtn.gameObject.SetActive(false);

		if (isInitEndShowDialog) {
			ShowDialog(message, yesButtonText, callbackOK, callbackCancel);
		}else{
			gameObject.SetActive(false);
		}
    }

    public void ShowDialog(string sMsg, string sYesBtnText, Action callbackOK, Action callbackCancel = null)
    {
		gameObject.SetActive(true);
		if (!isStarted) {
			isInitEndShowDialog = true;
			message = sMsg;
			yesButtonText = sYesBtnText;
			this.callbackOK = callbackOK;
			this.callbackCancel = callbackCancel;
			return;
		}

        this.callbackOK = callbackOK;
        this.callbackCancel = callbackCancel;

		textMessage.text = DataManager.Instance.GetLocalString(sMsg);

        // An empty message selects the button-only layout, whose height is the fixed
        // sizeDialogNoMessage. Any other text selects the message-plus-button group, which the
        // coroutine measures.
        if (sMsg == string.Empty) {
            objButtonYesNoMessage.SetActive(true);
			rectMesAndYesBtn.gameObject.SetActive(false);

			textYesBtnNoMessage.text = DataManager.Instance.GetLocalString(sYesBtnText);
        }else{
            objButtonYesNoMessage.SetActive(false);
			rectMesAndYesBtn.gameObject.SetActive(true);

			textYesBtn.text = DataManager.Instance.GetLocalString(sYesBtnText);
        }

		// Stopping running tweens lets a reopen during a show or hide restart cleanly from alpha
		// 0, and keeps a pending hide callback from deactivating the object afterwards.
		LeanTween.cancel(rectDialog.gameObject);
		LeanTween.cancel(canvBG.gameObject);
		canvBG.alpha = 0.0f;
        canvBG.interactable = true;
        canvBG.blocksRaycasts = true;

        StartCoroutine(CalcPanelSizeAndShowDialog());
    }

	private IEnumerator CalcPanelSizeAndShowDialog() {
		//Calc Panel Size. Because of un-known text size, we must to re-size panel.
		yield return null;	//Wait a frame.

		if (objButtonYesNoMessage.activeSelf) {
			//Size Value Settings:
			Vector2 size;
			size = rectDialog.sizeDelta;
			size.y = sizeDialogNoMessage;
			rectDialog.sizeDelta = size;
		}else{
			//Size Value Settings:
			Vector2 size;
			size = rectMessage.sizeDelta;
			// Worked example: a margin of 20 and a text height of 60 give a message area of 80. A
			// 50-high Yes button makes the group 130, and a group margin of 40 makes the dialog
			// 170.
			size.y = rectMessageMargin + textMessage.GetComponent<RectTransform>().rect.height;
			rectMessage.sizeDelta = size;

			size = rectMesAndYesBtn.sizeDelta;
			size.y = rectMessage.rect.height + rectButtonYes.rect.height;
			rectMesAndYesBtn.sizeDelta = size;

			float mesAndYesBtnHeight = size.y;
			size = rectDialog.sizeDelta;
			size.y = mesAndYesBtnHeight + rectMesAndYesBtnMargin;
			rectDialog.sizeDelta = size;
		}

		//Set Anchord Position To Hidden Momenet.
		Vector2 anchoredPos = rectDialog.anchoredPosition;
		// Starts the dialog its own height below its resting y of 0 (for example -170), so moveY
		// to 0 slides it up by exactly that height.
		anchoredPos.y = -rectDialog.rect.height;
		rectDialog.anchoredPosition = anchoredPos;

		LeanTween.alphaCanvas (canvBG, 1.0f, 0.15f).setOnComplete (()=>{

			//Dialog Popup Spurt At BackGorund Alpha Box
			LeanTween.moveY(rectDialog, 0.0f, 0.4f);
		});
	}

    private void HideDialog()
    {
		// Input is cut first so that a second click cannot fire another callback during the 0.3 s
		// slide and 0.15 s fade.
		canvBG.interactable = false;
		canvBG.blocksRaycasts = false;
		LeanTween.moveY (rectDialog, -rectDialog.rect.height, 0.3f).setOnComplete (()=>{
			LeanTween.alphaCanvas (canvBG, 0.0f, 0.15f).setOnComplete (()=>{
				canvBG.interactable = false;
                canvBG.blocksRaycasts = false;

				gameObject.SetActive(false);
			});
		});
    }

	// Use this for btn event.
	public void OnClickCancel()
	{
		// The callback runs at once and does not wait for the hide tween. A callback that reopens
		// this dialog cancels the old tween in ShowDialog.
		HideDialog();

		if (callbackCancel != null) {
			callbackCancel();
		}
	}

	// Use this for btn event
	public void OnClickOK() {
		HideDialog();

		if (callbackOK != null) {
			callbackOK();
		}
	}
}
