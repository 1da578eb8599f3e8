/*
 * Runs a settings page that slides in from the right and shows where the database is saved, plus
 * the location it would switch to. The iCloud choice is read from PlayerPrefs and shown through
 * the label for the current app language. The Change button opens a confirmation dialog. Show and
 * Hide share isShown and the stored hide callbacks, and turn input off while the panel moves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SaveLocationMngController : MonoBehaviour {
	#region ■■■ 変数、プロパティ等定義 ■■■

	// Unity上でアタッチ -------------

	[SerializeField]
	Canvas canvSaveLocationMng;	// このキャンバス

	[SerializeField]
	RectTransform rectBase;					// リストルートのパネルのレクトトランスフォーム

	[SerializeField]
	Text textCurrentLocation;				// 説明用のテキスト

	[SerializeField]
	Text textChangeToLocationEng;				// 説明用のテキスト

	[SerializeField]
	Text textChangeToLocationJp;				// 説明用のテキスト

	[SerializeField]
	GameObject objButtonMsgEng;				// Englishのボタンメッセージのゲームオブジェクト

	[SerializeField]
	GameObject objButtonMsgJp;				// 日本語のボタンメッセージのゲームオブジェクト

	[SerializeField]
	Button btnChange;						// Change ボタンのボタン

	[SerializeField]
	CanvasGroup canvGpBtnChange;			// change ボタンのキャンバスグループ

	[SerializeField]
	GameObject objTextCloudOff;				// ICloud使用不可だった時に表示されるゲームオブジェクト

	// 非SerializeField ---------------------------

	bool isShown;							// 表示中の場合はtrue

	Action callActionStartHide;				// 終了アニメーションスタート時のアクションコールバック
	Action callActionEndHide;				// 終了アニメーションが全て完了したときのアクションコールバック

	bool isStarted;							// Startメソッドが通ったらtrue

	bool isUseICloud;						// iCloudを使用する場合はtrue

	#endregion ■■■ 変数、プロパティ等定義 ■■■

	#region ■■■ MonoBehaviorイベント ■■■

	void OnApplicationFocus(bool hasFocus){
	}

	// Use this for initialization
	void Start () {
		this.isStarted = true;

		this.SetBaseRight();
		this.SetContent();

	}

	#endregion ■■■ MonoBehaviorイベント ■■■

	#region ■■■ 各種処理 ■■■

	/***********************************************************************
	 * その他
	 ***********************************************************************/ 

	void SetBaseRight(){
		// At rest the panel sits one panel width to the right, off screen. Show slides
		// anchoredPosition.x to 0 and Hide slides it back to the width.
		this.isShown = false;
		// X座標のパネルサイズ分だけ右にずらす
		this.rectBase.anchoredPosition = new Vector2 (this.rectBase.rect.width, 0);
	}

	/***********************************************************************
	 * 処理
	 ***********************************************************************/ 

	// **********************************************************************
	//表示

	public void Show(
		System.Action callbackShown
		,System.Action callbackStartHide
		,System.Action callbackEndHide){
		// すでに表示中の場合は返る
		if (this.isShown) {
			return;
		}
		this.SetContent();
		// Input stays blocked during the slide and is turned back on when it completes.
		this.canvSaveLocationMng.GetComponent<GraphicRaycaster> ().enabled = false;

		this.callActionStartHide = callbackStartHide;
		this.callActionEndHide = callbackEndHide;
		LeanTween.moveX (this.rectBase, 0, AppManager.animeTime).setDelay(AppManager.animeDelay).setOnComplete (() => {
			// isShown becomes true only when the slide finishes, so Hide does nothing until then.
			this.isShown = true;
			this.canvSaveLocationMng.GetComponent<GraphicRaycaster> ().enabled = true;
			if (callbackShown != null) {
				callbackShown ();
			}
		});
	}

	// **********************************************************************
	// 非表示

	void Hide(){

		// 表示中ではない場合は返る
		if (!this.isShown) {
			return;
		}

		this.canvSaveLocationMng.GetComponent<GraphicRaycaster> ().enabled = false;
		if (this.callActionStartHide != null) {
			this.callActionStartHide ();
		}

		LeanTween.moveX (this.rectBase, this.rectBase.rect.width, AppManager.animeTime).setDelay (AppManager.animeDelay).setOnComplete (() => {
			this.isShown = false;
			// After the slide out, both the canvas and the GameObject are disabled, so whoever
			// shows the page again must turn them back on.
			this.canvSaveLocationMng.enabled = false;
			this.gameObject.SetActive(false);

			// 処理終了コールバック
			if (this.callActionEndHide != null) {
				this.callActionEndHide ();
			}
			return;
		});
	}

	void SetContent(){
		// Before Start, this does nothing; Start calls it once, and each Show refreshes it.
		if (!this.isStarted) {
			return;
		}

		// A missing key reads as 0, which means iCloud is not used.
		this.isUseICloud = (PlayerPrefs.GetInt ("UseICloud", 0) != 0);

		// The current location goes in the shared label. The opposite location goes in the label
		// of the active language, and only that language's button message is shown.
		if (AppManager.IsJP) {
			this.objButtonMsgJp.SetActive (true);
			this.objButtonMsgEng.SetActive (false);

			this.textCurrentLocation.text		= AppManager.Instance.GetSaveLocationString( this.isUseICloud );
			this.textChangeToLocationJp.text	= AppManager.Instance.GetSaveLocationString( !this.isUseICloud );
		} else{
			this.objButtonMsgJp.SetActive (false);
			this.objButtonMsgEng.SetActive (true);

			this.textCurrentLocation.text		= AppManager.Instance.GetSaveLocationString( this.isUseICloud );
			this.textChangeToLocationEng.text	= AppManager.Instance.GetSaveLocationString( !this.isUseICloud );
		}
		// 0.69追加 icloud ドライブが使用可能かどうか iCloudを使用不可だった場合
		this.SetChangeButtonEnable( !this.objTextCloudOff.activeSelf );


	}

	// ChangeボタンをactiveでON　falseでOFF
	void SetChangeButtonEnable(bool isOn){
		// When disabled, the button is also dimmed to half alpha. SetContent disables it whenever
		// objTextCloudOff is active.
		this.btnChange.interactable = isOn;
		this.canvGpBtnChange.alpha = (isOn ? 1 : 0.5f);
	}
	// **********************************************************************
	// コールバック

	// **********************************************************************
	// インターフェース


	public void OnClickBack(){
		Debug.Log ("OnClickBack");
		this.Hide ();
	}

	public void OnClickChangeButton(){
		Debug.Log ("OnClickChangeButton");

		if (AppManager.IsJP) {
			// Nothing changes here; the dialog only calls CallbackChangeYes if the user confirms.
			AppManager.Instance.ShowCommonActionDialog("データベースの保存先を変更してもよろしいですか？","変更する",this.CallbackChangeYes);
		} else {
			AppManager.Instance.ShowCommonActionDialog("Are you sure you want to change the save location for database?",DataManager.Instance.GetLocalString( "Yes"),this.CallbackChangeYes);
		}
	}

	void CallbackChangeYes(){
		Debug.Log ("CallbackChangeYes");
	}

	void OnCompleteSync(){
	}



	#endregion ■■■ 各種処理 ■■■

}
