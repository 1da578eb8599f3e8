/*
 * Shows a bottom panel listing the saved input history for one category, and reports either the
 * tapped string or a cancel to callbacks supplied by the caller. ShowDialog stores the category
 * and callbacks. If Start has not run yet, ShowDialog only sets a flag, and Start replays the call
 * once the background height has been measured. Showing rebuilds the list from DataManager, fades
 * the background in, then slides the panel up. Choosing or cancelling invokes the matching
 * callback first, then slides the panel down, fades out and deactivates the object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;


public class SelectInputHistoryController : MonoBehaviour {
	/// <summary>
	/// Each value selects one DataManager history getter in SetContent; values are numbered upward
	/// from 0 in declaration order.
	/// </summary>
	public enum	HistoryType:int
	{
		ITEM_NAME = 0,
		DATE_LABEL,
		SUFFIX,
		HIST_MEMO,
		SHOP_NAME,
		MEMO_ITEM,
		MEMO_VALU,
		MEMO_ITEMVALUE,
	}

	//----  セレクタ -----
	[SerializeField] RectTransform	rectDialog = null;
	[SerializeField] CanvasGroup	canvBG = null;
	[SerializeField] ScrollRect		scrollRect = null;
	[SerializeField] Transform		tfContent = null;
	[SerializeField] GameObject 	prefabTextItem = null;


	//----  変数 -----
	HistoryType			histType;
	bool 				isStarted;
	bool 				isInitEndShowDialog;

	System.Action<string>	callbackChoose;
	System.Action			callbackCancel;
	/// <summary>
	/// Height of the background's parent rect, captured once in Start; the background is reset to
	/// this height while animating and shrunk by the panel height once the panel is fully up.
	/// </summary>
	float				orgBGHeight;


	#region Base Method

	// Use this for initialization
	void Start () {

		isStarted = true;

		// Read from the parent rather than the background itself, so the value stays the full
		// height even after SetBGSizeMinimum has shrunk the background.
		orgBGHeight = canvBG.transform.parent.GetComponent<RectTransform> ().rect.height;
		canvBG.alpha = 0.0f;
		canvBG.interactable = false;
		canvBG.blocksRaycasts = false;

		// A ShowDialog call that arrived before Start is replayed here with its stored arguments;
		// without one, the object deactivates itself until it is shown.
		if (isInitEndShowDialog) {
			ShowDialog(histType, callbackChoose, callbackCancel);
		} else {
			gameObject.SetActive (false);
		}
	}

	#endregion

	void SetBaseBottom() {
		rectDialog.anchoredPosition = new Vector2 (0, -rectDialog.rect.height);
	}

	void SetBGSizeOriginal() {
		RectTransform rect = canvBG.GetComponent<RectTransform> ();
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, orgBGHeight);
	}

	void SetBGSizeMinimum() {
		RectTransform rect = canvBG.GetComponent<RectTransform> ();
		// Example: parent height 1334 and panel height 600 give a background of 734, covering only
		// the area above the raised panel.
		rect.sizeDelta = new Vector2 (rect.sizeDelta.x, orgBGHeight - rectDialog.rect.height);
	}

	public void ShowDialog(HistoryType histType, System.Action<string>	callbackChoose, System.Action callbackCancel) {

		this.histType = histType;
		gameObject.SetActive (true);
		this.callbackChoose = callbackChoose;
		this.callbackCancel = callbackCancel;

		// SetActive(true) above lets Start run later, which replays this call, because orgBGHeight
		// is not measured yet at this point.
		if (!isStarted) {
			isInitEndShowDialog = true;
			return;
		}

		SetContent();

		// Stops any tweens still running, so an unfinished hide cannot deactivate the object after
		// this show has begun.
		LeanTween.cancel(rectDialog.gameObject);
		LeanTween.cancel(canvBG.gameObject);
		canvBG.alpha = 0.0f;
		canvBG.interactable = true;
		canvBG.blocksRaycasts = true;

		SetBGSizeOriginal ();

		Vector2 pos = rectDialog.anchoredPosition;
		pos.y = -rectDialog.rect.height;
		rectDialog.anchoredPosition = pos;

		// Sequence is fade first, then slide; the background shrinks only after the slide
		// completes.
		LeanTween.alphaCanvas (canvBG, 1.0f, GlobalDefine.DF_ANITIME_DIALOG_SHOW)
			.setOnComplete( () => {
				LeanTween.moveY (rectDialog, 0, GlobalDefine.DF_ANITIME_DIALOG_MOVE)
					.setOnComplete( () => {
						SetBGSizeMinimum ();
					});
		});

		// A value of 1 scrolls the list to its top.
		scrollRect.verticalNormalizedPosition = 1;

	}

	void HideDialog() {

		SetBGSizeOriginal ();

		LeanTween.moveY (rectDialog, -rectDialog.rect.height,
			         GlobalDefine.DF_ANITIME_DIALOG_MOVE)
			.setOnComplete( () => {
                LeanTween.alphaCanvas(canvBG, 0.0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE)
					.setOnComplete( () => {
                        canvBG.interactable = false;
                        canvBG.blocksRaycasts = false;
                        gameObject.SetActive(false);
                    });
			});
	}

	void SetContent() {

		// 現在のビューを削除
		foreach (Transform trans in tfContent)
		{
			Destroy(trans.gameObject);
		}

		List<string>	strList = null;

		switch (histType ) {
		case HistoryType.ITEM_NAME:
			strList = DataManager.Instance.GetInputHistoryItemName ();
			break;
		case HistoryType.DATE_LABEL:
			strList = DataManager.Instance.GetInputHistoryDateLabel ();
			break;
		case HistoryType.SUFFIX:
			strList = DataManager.Instance.GetInputHistorySuffix ();
			break;
		case HistoryType.HIST_MEMO:
			strList = DataManager.Instance.GetInputHistoryHistNote ();
			break;
		case HistoryType.SHOP_NAME:
			strList = DataManager.Instance.GetInputHistoryStore ();
			break;
		case HistoryType.MEMO_ITEM:
			strList = DataManager.Instance.GetInputHistoryMemoItem ();
			break;
		case HistoryType.MEMO_VALU:
			strList = DataManager.Instance.GetInputHistoryMemoValue ();
			break;
		case HistoryType.MEMO_ITEMVALUE:
			strList = DataManager.Instance.GetInputHistoryMemoItemAndValue ();
			break;
		}

		// A histType with no matching case leaves strList null, so the list stays empty after the
		// old cells are destroyed.
		if (null == strList) {
			return;
		}

		foreach (string it in strList) {
			GameObject cell = Instantiate (prefabTextItem, tfContent);
			TextCellItem script = cell.GetComponent<TextCellItem> ();
			script.SetValues ( it );
		}

	}


	public void	OnClickItemButton( string val ) {
		Debug.Log ("SelectInputHistoryController OnClickItemButton:" + val);
		if (null != callbackChoose) {
			callbackChoose (val);
		}
		// The callback runs before the hide animation starts, so the caller sees the value while
		// the panel is still visible.
		HideDialog ();
	}

	public void OnClickCancel() {
		Debug.Log ("SelectInputHistoryController OnClickCancel");
		if (null != callbackCancel) {
			callbackCancel ();
		}
		HideDialog ();
	}
}
