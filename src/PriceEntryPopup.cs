/*
 * Runs a modal popup for editing one price entry (date on/off, store name, unit price) on a
 * caller-owned PriceModel. ShowPopup keeps a copy of the model and its callbacks, fills the
 * widgets, and fades the popup in; if it runs before Start, Start replays it. Date changes go
 * straight into the model, but store and price text are copied in only when OK runs CheckEdited.
 * Cancel restores the model from the copy. Calendar and time dialogs belong to the
 * CanvasController passed to ShowPopup and are closed whenever focus moves elsewhere.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PriceEntryPopup : MonoBehaviour {

	#region ■■■ 変数、プロパティ等定義 ■■■
	// **********************************************************************
	// const

	// インスペクタービューで要設定定義

	// **********************************************************************
	// インスペクタービューで設定

	[SerializeField]
	GameObject objPopup; 			// ポップアップのオブジェクト

	[SerializeField]
	CanvasGroup canvPopup; 			// ポップアップのキャンバス

	[SerializeField]
	Text textDate; 			//　日付時刻のテキスト

	[SerializeField]
	OnOffButton btnOnOffDateTime; 			//　日付時刻の使用オンオフボタン

	[SerializeField]
	Image imgBtnDate; 						//　日付時刻の専用ボタンのイメージ

	[SerializeField]
	InputField inputStore; 		// 店名入力フィールド

	[SerializeField]
	InputField inputValue; 		// 単価入力フィールド

	// ==========================================
	// 変数

	System.Action<PriceModel,bool> CallbackPopupOK;		// OKボタン押下時のコールバック 2018-2-2 add argsment
	System.Action CallbackPopupCancel;	// キャンセルボタン押下時のコールバック
	CanvasController canvCtrl;			// キャンバスコントローラー 2018-2-1 add

	bool isStarted;			// Startが起動されたらtrue
	/// <summary>
	/// Set when ShowPopup runs before Start, so Start can replay the show with the stored
	/// arguments.
	/// </summary>
	bool isShowStartEnd;
	PriceModel priceMdl;		// 単価入力モデルクラス
	/// <summary>
	/// Snapshot taken by every ShowPopup; Cancel restores priceMdl from it and CheckEdited compares
	/// against it.
	/// </summary>
	PriceModel priceMdlTmp = new PriceModel();	// 単価入力モデルクラスのセーブ用

	// **********************************************************************
	// プロパティ

	#endregion ■■■ 変数、プロパティ等定義 ■■■


	#region ■■■ MonoBehaviorイベント ■■■

	// Use this for initialization
	void Start () {
		this.isStarted = true;

		this.btnOnOffDateTime.SetCallbackOnClick(this.CallbackDateOnOff);

		this.HidePopup();

		// The early ShowPopup activated objPopup and HidePopup just deactivated it, so this replay
		// turns it on again and fills the widgets.
		if (this.isShowStartEnd) {
			this.ShowPopup(this.priceMdl,this.CallbackPopupOK,this.CallbackPopupCancel,this.canvCtrl);
		}
	}

	#endregion ■■■ MonoBehaviorイベント ■■■

	#region ■■■ メソッド ■■■
	// **********************************************************************
	// メソッド


	// **********************************************************************
	// データマネージャーのデータコピー

	void CopyToDataMdlTmp(){
		this.priceMdlTmp.iPriceDate		= this.priceMdl.iPriceDate;
		this.priceMdlTmp.iPriceTime		= this.priceMdl.iPriceTime;
		this.priceMdlTmp.sPriceStore	= this.priceMdl.sPriceStore;
		this.priceMdlTmp.sPriceValue	= this.priceMdl.sPriceValue;
	}

	void RevertDataMdl(){
		this.priceMdl.iPriceDate	= this.priceMdlTmp.iPriceDate;
		this.priceMdl.iPriceTime	= this.priceMdlTmp.iPriceTime;
		this.priceMdl.sPriceStore	= this.priceMdlTmp.sPriceStore;
		this.priceMdl.sPriceValue	= this.priceMdlTmp.sPriceValue;
	}

	// **********************************************************************
	// 表示/非表示

	public void HidePopup(bool withAnime = false){
		if (withAnime) {
			LeanTween.alphaCanvas (this.canvPopup, 0, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete (() => {
				this.canvPopup.interactable = false;
				this.canvPopup.blocksRaycasts = false;
				this.objPopup.SetActive (false);
			});
		} else {
			this.canvPopup.interactable = false;
			this.canvPopup.blocksRaycasts = false;
			this.objPopup.SetActive (false);

		}
	}

	// **********************************************************************
	// ポップアップ表示

	public void ShowPopup(PriceModel priceMdl, System.Action<PriceModel,bool> callbackOK,System.Action callbackCancel, CanvasController canvCtrl){
		this.objPopup.SetActive (true);
		this.priceMdl  = priceMdl;
		this.CopyToDataMdlTmp ();
		this.CallbackPopupOK = callbackOK;
		this.CallbackPopupCancel = callbackCancel;
		this.canvCtrl = canvCtrl;


		// Startが起動されていなかったらスタートフラグをたてて返る
		if (!this.isStarted) {
			this.isShowStartEnd = true;
			return;
		}
		// An empty formatted date counts as "no date": the label shows the none text and the
		// on/off toggle starts off.
		string s = DataManager.Instance.GetDateShortFormat (this.priceMdlTmp.iPriceDate, false);

		this.textDate.text 		= ((s == string.Empty) ? GlobalDefine.DF_NONE_DATE : s);
		this.btnOnOffDateTime.SetState ((s != string.Empty), true);
		this.inputStore.text	= this.priceMdlTmp.sPriceStore;
		this.inputValue.text	= this.priceMdlTmp.sPriceValue;

		// Stops any running fade on this canvas, so an unfinished hide fade cannot complete later
		// and deactivate the reopened popup.
		LeanTween.cancel(this.canvPopup.gameObject);
		this.canvPopup.alpha = 0;
		this.canvPopup.interactable = true;
		this.canvPopup.blocksRaycasts = true;

		LeanTween.alphaCanvas (this.canvPopup, 1, GlobalDefine.DF_ANITIME_DIALOG_SHOW);
	}

	// **********************************************************************
	// コールバック


	void CallbackDateOnOff(bool isOn){
		// Switching on with no date (0) fills in today's date. Switching off only changes the
		// label and closes the dialogs; CheckEdited clears the stored date at OK.
		if (isOn) {
			if (this.priceMdl.iPriceDate == 0) {
				this.priceMdl.iPriceDate = AppManager.Instance.GetNowYYYYMMDD ();
			}
			this.textDate.text = DataManager.Instance.GetDateShortFormat (this.priceMdl.iPriceDate, false);
		} else {
			this.textDate.text = GlobalDefine.DF_NONE_DATE;
			this.HideCalenderAndTimeDialog ();
		}
	}

	private void CallbackDayChoose(int ymd){
		this.priceMdl.iPriceDate = ymd;
		this.textDate.text = DataManager.Instance.GetDateShortFormat (this.priceMdl.iPriceDate, false);
	}


	// **********************************************************************
	// 各種ボタン押下時


	public void OnClickDateButton(){
		// Pressing the date button also forces the toggle on, so choosing a day always enables the
		// date.
		this.btnOnOffDateTime.SetState (true, true);
		this.CallbackDateOnOff (true);
		this.canvCtrl.HideTimeInputDialog ();
		this.canvCtrl.ShowCalenderDialog (this.priceMdl.iPriceDate, this.CallbackDayChoose);
		this.imgBtnDate.color = ColorManager.Instance.GetColor (ColorManager.ColorType.ButtonForPopSelected);
	}
		
	public void OnClickCancel(){
		// Before OK, only date changes have reached priceMdl, because store and price still live
		// in the input fields. Every field is restored anyway.
		this.RevertDataMdl();
		this.HidePopup (true);
		this.HideCalenderAndTimeDialog ();

		if (this.CallbackPopupCancel != null) {
			this.CallbackPopupCancel ();
		}
	}

	public void OnClickOK(){

		bool isEdited = this.CheckEdited ();

		// The callback receives the same PriceModel instance that ShowPopup was given, already
		// updated by CheckEdited.
		if (this.CallbackPopupOK != null) {
			this.CallbackPopupOK (this.priceMdl, isEdited);
		}

		this.HidePopup (true);
		this.HideCalenderAndTimeDialog ();
	}


	bool CheckEdited(){
		bool ret = false;

		// With the toggle off, both date and time are zeroed, even though this popup never edits
		// the time.
		if (!this.btnOnOffDateTime.isOn) {
			this.priceMdl.iPriceDate	= 0;
			this.priceMdl.iPriceTime	= 0;
		}
		this.priceMdl.sPriceStore	= this.inputStore.text;
		this.priceMdl.sPriceValue	= this.inputValue.text;

		if (this.priceMdl.iPriceDate != this.priceMdlTmp.iPriceDate ||
		    this.priceMdl.iPriceTime != this.priceMdlTmp.iPriceTime ||
		    this.priceMdl.sPriceStore != this.priceMdlTmp.sPriceStore ||
		    this.priceMdl.sPriceValue != this.priceMdlTmp.sPriceValue) {

			// For example, store "A" changed to "B" with the same price returns true and sets
			// flgStoreUpdated. This method sets the flag but never clears it.
			if (this.priceMdl.sPriceStore != this.priceMdlTmp.sPriceStore) {
				this.priceMdl.flgStoreUpdated = true;
			}

			Debug.Log ("HHHHHHHHHHHHHHHHHHHHHHH Price isEdited");
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Also resets the date button color that OnClickDateButton highlighted.
	/// </summary>
	public void HideCalenderAndTimeDialog(){ 	// とりあえずカレンダーと時刻をひっくるめて
		this.canvCtrl.HideCalenderDialog ();
		this.canvCtrl.HideTimeInputDialog ();
		this.imgBtnDate.color = ColorManager.Instance.GetColor (ColorManager.ColorType.ButtonForPop);
	}

	public void OnClickStoreHist(){
		this.HideCalenderAndTimeDialog ();
		this.canvCtrl.ShowInputHistoryDialog (SelectInputHistoryController.HistoryType.SHOP_NAME, this.CallbackInputHistoryHistStoreChoose, null);
	}

	private void CallbackInputHistoryHistStoreChoose(string s){
		this.inputStore.text = s;
	}


	// **********************************************************************
	// その他イベント

	public void OnFocusStoreInput(){
		this.HideCalenderAndTimeDialog ();
	}
	public void OnFocusPriceInput(){
		this.HideCalenderAndTimeDialog ();
	}

	#endregion ■■■ メソッド ■■■




}
