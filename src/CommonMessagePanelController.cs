/*
 * Shows a plain message popup. ShowDialog sets the text, fades the panel in over 0.1 s and then
 * scales the dialog from zero to full size. HideDialog plays the reverse and then deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonMessagePanelController : MonoBehaviour {
	[SerializeField]
	private CanvasGroup					canvPanel;

	[SerializeField]
	private RectTransform				rectDialog;

	[SerializeField]
	private Text						textMessage;

	private bool						isShowCalled = false;

	void Start () {
		// A ShowDialog made before Start keeps its message on screen.
		if (isShowCalled) return;
		canvPanel.alpha = 0.0f;
        canvPanel.interactable = false;
        canvPanel.blocksRaycasts = false;

		rectDialog.localScale = Vector3.zero;

		gameObject.SetActive(false);
	}

	public void ShowDialog(string sMsg, bool isErrorSound = false)
	{
		//Common Error Message Dialog
		textMessage.text = sMsg;
		isShowCalled = true;
		// Cancelling both tweens lets a new message interrupt a running show or hide, so that a
		// pending hide cannot deactivate the panel after this show.
		LeanTween.cancel(rectDialog.gameObject);
		LeanTween.cancel(canvPanel.gameObject);

		//Show Errror UI Animation
		canvPanel.alpha = 0.0f;
        canvPanel.interactable = true;
        canvPanel.blocksRaycasts = true;
        gameObject.SetActive(true);

		LeanTween.alphaCanvas (canvPanel, 1.0f, 0.1f).setOnComplete (()=>{
			LeanTween.scale(rectDialog, Vector3.one, 0.3f);	
		});
	}

	public void HideDialog()
	{
		canvPanel.interactable = false;
        canvPanel.blocksRaycasts = false;

		LeanTween.scale(rectDialog, Vector3.zero, 0.3f).setOnComplete (()=>{
			LeanTween.alphaCanvas (canvPanel, 0.0f, 0.1f).setOnComplete (()=>{
				gameObject.SetActive(false);
			});
		});
	}
}
