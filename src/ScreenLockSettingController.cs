/*
 * Runs the screen-lock settings page: a segment control for the lock mode and a four-digit
 * passcode entered through a number dialog. It slides in from the right like the other settings
 * pages. Choices are saved at once through SettingData. The public canvCtrl is not serialized, so
 * another component has to assign it before the passcode button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScreenLockSettingController : MonoBehaviour {

	#region ■■■ 変数、プロパティ等定義 ■■■

	// Unity上でアタッチ -------------

	[SerializeField]
	Transform tfContent;				// スクロールの際に使用するトランスフォーム

	[SerializeField]
	Canvas canvScreenLockSetting;	// このキャンバス

	[SerializeField]
	RectTransform rectBase;					// リストルートのパネルのレクトトランスフォーム

	[SerializeField]
	SegmentController segScreenLock;

	[SerializeField]
	Text textPasscode;				// パスコードのテキスト

	[SerializeField]
	Image imageBG;					// 背景イメージ

	// ------------------------							下のメニューはプライベートじゃない

	[NonSerialized]
	public CanvasController canvCtrl;					// キャンバスコントローラー


	// 非SerializeField ---------------------------

	bool isShown;							// 表示中の場合はtrue

	Action callActionStartHide;				// 終了アニメーションスタート時のアクションコールバック
	Action callActionEndHide;				// 終了アニメーションが全て完了したときのアクションコールバック

	bool isStarted;							// Startメソッドが通ったらtrue

	// **********************************************************************
	#endregion ■■■ 変数、プロパティ等定義 ■■■

	#region ■■■ MonoBehaviorイベント ■■■
	// **********************************************************************
	// MonoBehaviorイベント


	void Start () {
		this.isStarted = true;
		this.SetBaseRight();

		// The segment callback is registered before SetContent, so later segment choices are
		// saved.
		this.segScreenLock.SetCallbackOnClickSegmentItem (this.CallbackSegScreenLock);
		
		this.SetContent();
	}

	#endregion ■■■ MonoBehaviorイベント ■■■

	#region ■■■ 各種処理 ■■■

	/***********************************************************************
	 * その他
	 ***********************************************************************/ 

	void SetBaseRight(){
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
		// imageBG is shown only while the panel moves and hidden again once the slide in
		// completes.
		this.imageBG.enabled = true;
		this.canvScreenLockSetting.GetComponent<GraphicRaycaster> ().enabled = false;

		this.callActionStartHide = callbackStartHide;
		this.callActionEndHide = callbackEndHide;
		// Show uses the page move time with an ease-out. Hide uses AppManager's time and delay
		// instead.
		LeanTween.moveX (this.rectBase, 0, GlobalDefine.DF_ANITIME_MOVE_PAGE)
			.setEaseOutQuad()
			.setOnComplete (() => {
			this.isShown = true;
			this.imageBG.enabled = false;
			this.canvScreenLockSetting.GetComponent<GraphicRaycaster> ().enabled = true;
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
		this.imageBG.enabled = true;
		this.canvScreenLockSetting.GetComponent<GraphicRaycaster> ().enabled = false;
		if (this.callActionStartHide != null) {
			this.callActionStartHide ();
		}

		LeanTween.moveX (this.rectBase, this.rectBase.rect.width, AppManager.animeTime).setDelay (AppManager.animeDelay).setOnComplete (() => {
			this.isShown = false;
			this.canvScreenLockSetting.enabled = false;
			this.gameObject.SetActive(false);

			// 処理終了コールバック
			if (this.callActionEndHide != null) {
				this.callActionEndHide ();
			}
			return;
		});
	}

	void SetContent(){
		if (!this.isStarted) {
			return;
		}

		SettingData settingData = SettingData.Instance;

		this.segScreenLock.SetSelectedItem (settingData.iScreenLock);
		// "D4" left-pads with zeros, so passcode 42 displays as "0042".
		this.textPasscode.text = settingData.passCode.ToString ("D4");
	}

	// **********************************************************************
	// コールバック

	void CallbackSegScreenLock(int n){
		// Saves the segment's current selectedIndex.
		SettingData.Instance.SetAndSaveKeyScreenLock (this.segScreenLock.selectedIndex);
	}

	// **********************************************************************
	// インターフェース
	public void OnClickPasscodeButton(){
		this.ShowNumberInputDialog ();
	}

	private void ShowNumberInputDialog(){

		// The passcode is multiplied by 100 before going to the dialog, so 42 becomes 4200. The
		// chosen value is converted back through DataManager.GetValueDecimalFromInt100.
		int iValue = SettingData.Instance.passCode * 100;

		NumberDialogModel mdl 	= new NumberDialogModel();

		// 入力値範囲 2017-5-24 修正
		mdl.mMax = new decimal(9999);
		mdl.mMin = new decimal(0);

		mdl.iValue = iValue;

		mdl.sSuffix = string.Empty;
		mdl.iIncrDecr = 1;
		mdl.iType = -2;
		mdl.iMode = 0;
		mdl.currentAttentionWarning = 0;
		mdl.sCapt = string.Empty;

		// canvCtrl must already be assigned here.
		this.canvCtrl.ShowNumberInputDialog (mdl, this.CallbackNumberDialogChoose, null);
	}


	// 数値入力ダイアログでチョイスした場合のコールバック
	private void CallbackNumberDialogChoose(NumberDialogModel dialogMdl){
		Debug.Log("CallbackNumberDialogChoose:" + dialogMdl.iValue);

		decimal enteredCode = DataManager.GetValueDecimalFromInt100 (dialogMdl.iValue);

		// A negative entry is stored as positive, so -12 becomes 12.
		if (enteredCode < 0) enteredCode *= -1;

		// Casting the decimal to int drops any fraction, so 12.7 is saved as 12.
		SettingData.Instance.SetAndSaveKeyPassCode((int)enteredCode);
		this.textPasscode.text = SettingData.Instance.passCode.ToString ("D4");
	}

	public void OnClickBack(){
		Debug.Log ("OnClickBack");
		this.Hide ();
	}
	#endregion ■■■ 各種処理 ■■■


}
