/*
 * Binds the settings screen to SettingData. SetValues copies each stored setting into its widget
 * and registers the widget callbacks, and each callback or end-edit handler writes a changed value
 * back through the matching SetAndSaveKey method. Changes that alter how inventory lists are drawn
 * also call SetRefreshFlagOn, which asks the parent CanvasController to refresh the list.
 * Sub-screens are loaded as additive scenes and driven by three callbacks: the shown callback
 * hides this canvas and the footer, the hide callback re-enables the canvas and slides back, and
 * the hidden callback restores input and unloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;

public class SettingController : MonoBehaviour {

	//----  セレクタ -----
	[SerializeField] Canvas canvSetting;
	[SerializeField] RectTransform	rectBase = null;
	[SerializeField] RectTransform  rectContent = null;

	// 処理
	[SerializeField] InputField		inputRootGroupName = null;
	[SerializeField] InputField		inputDefaultDateLabel = null;

	// 入力
	[SerializeField] RawImage	 	imgDefaultGroupIcon = null;
	[SerializeField] RawImage		imgDefaultItemIcon= null;
	[SerializeField] InputField		inputDefaultSuffix = null;
	[SerializeField] SegmentController	segDefaultRange= null;
	[SerializeField] OnOffButton	btnOnOffConfirmDelete= null;
	[SerializeField] Text			textScreenLock = null;
	[SerializeField] OnOffButton	btnOnOffClearDate= null;
	[SerializeField] OnOffButton	btnOnOffCopyDate= null;
	[SerializeField] OnOffButton	btnOnOffBadge= null;
	[SerializeField] OnOffButton	btnOnOffNotification= null;
	[SerializeField] Text			textNotificationTime = null;
	[SerializeField] SegmentController	segNewItem= null;

	// 表示
	[SerializeField] SegmentController	segDateOrder= null;
	[SerializeField] OnOffButton	btnOnOffZeroSuppress= null;
	[SerializeField] InputField		inputDateDelim = null;
	[SerializeField] InputField		inputDecimalPoint = null;
	[SerializeField] SegmentController	segShareType= null;

	// 罫線
	[SerializeField] OnOffButton	btnOnOffGridlineInList= null;
	[SerializeField] OnOffButton	btnOnOffGridlineInGrid= null;
	[SerializeField] OnOffButton	btnOnOffGridlineInIcon= null;
	[SerializeField] OnOffButton	btnOnOffEnergySaving= null;

	// 保存先
	[SerializeField] Text			textSaveLocation = null;
	[SerializeField] Text			textCaptSaveLocation = null;
	[SerializeField] Button			btnSaveLocation = null;
	[SerializeField] GameObject 	objSaveLocationArrow= null;

	// 日本語対応で隠せるボタン↓
	[SerializeField] GameObject[] objHideJapanese = null;

	[SerializeField] ScrollRect 	scrollContent = null;

	//----  変数 -----
	bool 			isStarted;
	/// <summary>
	/// 0 targets the default group icon, 1 the default item icon; set before the icon picker loads
	/// and read again when it loads and when it returns.
	/// </summary>
	int 			targetIconForSelect;
	/// <summary>
	/// Value of the "UseICloud" preference captured before the save location screen opens, compared
	/// on return to decide whether the location text must be re-read.
	/// </summary>
	int				tempUseICloudFlag;


	#region Base Method
	// Use this for initialization
	void Start () {

		Debug.Log ("SettingController Start()");

		// Start fills every widget from SettingData, so the first display is correct even if Show
		// was called before Start.
		isStarted = true;
		SetValues ();
	}
	#endregion

	public void Show() {

		Debug.Log ("SettingController Show () ---------------------------------------");

		// Before Start the widgets are filled by Start itself; afterwards Show re-reads
		// SettingData so the screen reflects changes made elsewhere.
		if( isStarted ) {
			SetValues ();
		}
	}

	void SetValues() {

		SettingData sData = SettingData.Instance;

		// 処理
		inputRootGroupName.text = sData.topLevelGroupName;
		inputDefaultDateLabel.text = sData.defaultDateLabel;

		// 入力
		imgDefaultGroupIcon.texture = DataManager.Instance.GetIconTextureWithID ( sData.defaultFolderIconID, true, true );
		imgDefaultItemIcon.texture = DataManager.Instance.GetIconTextureWithID ( sData.defaultItemIconID, true, true );
		inputDefaultSuffix.text = sData.defaultNumerative;
		segDefaultRange.SetSelectedItem( sData.defaultFewerOrMore );
		segDefaultRange.SetCallbackOnClickSegmentItem( CallbackSegDefaultRange );

		btnOnOffConfirmDelete.SetCallbackOnClick( CallbackOnClickSwitchConfirmDelete);
		btnOnOffConfirmDelete.SetState( sData.isDeleteConfirm, true );

		// iScreenLock is used as an index into DF_SCREEN_LOCK_TEXTS, and the entry found there is
		// passed through GetLocalString; the stored value must stay within that array's range.
		textScreenLock.text = DataManager.Instance.GetLocalString ( GlobalDefine.DF_SCREEN_LOCK_TEXTS [ sData.iScreenLock ]  );
		btnOnOffClearDate.SetCallbackOnClick ( CallbackOnClickSwitchClearDate );
		btnOnOffClearDate.SetState (sData.isClearDate, true);
		btnOnOffCopyDate.SetCallbackOnClick ( CallbackOnClickSwitchCopyDate );
		btnOnOffCopyDate.SetState (sData.isCopyDate, true);
		btnOnOffBadge.SetCallbackOnClick ( CallbackOnClickSwitchBadge );
		btnOnOffBadge.SetState (sData.isIconBadge, true);

		btnOnOffNotification.SetCallbackOnClick ( CallbackOnClickSwitchNotification );
		btnOnOffNotification.SetState (sData.isNotification, true);
		textNotificationTime.text = DataManager.Instance.GetTimeString ( sData.iNotificationTime );

		// Segment index 0 stands for isNewItemOrderHead true and index 1 for false;
		// CallbackSegNewItem maps the index back the same way.
		segNewItem.SetSelectedItem ( ( sData.isNewItemOrderHead ? 0 : 1 ) );
		segNewItem.SetCallbackOnClickSegmentItem ( CallbackSegNewItem );



		segDateOrder.SetSelectedItem( sData.dateFmtYMDOrder );
		segDateOrder.SetCallbackOnClickSegmentItem( CallbackSegDateOrder );
		btnOnOffZeroSuppress.SetCallbackOnClick ( CallbackOnClickSwitchZeroSuppress );
		btnOnOffZeroSuppress.SetState ( sData.dateFmtZeroSuppres, true);
		inputDateDelim.text = sData.dateFmtDelimiter;
		inputDecimalPoint.text = sData.decimalPoint;
		segShareType.SetSelectedItem( sData.shareType );
		segShareType.SetCallbackOnClickSegmentItem( CallbackSegShareType );

		btnOnOffGridlineInList.SetCallbackOnClick( CallbackOnClickSwitchGridlineInList);
		btnOnOffGridlineInList.SetState (sData.isGridlineInListView, true);

		btnOnOffGridlineInGrid.SetCallbackOnClick(CallbackOnClickSwitchGridlineInGrid);
		btnOnOffGridlineInGrid.SetState (sData.isGridlineInGridView, true);

		btnOnOffGridlineInIcon.SetCallbackOnClick(CallbackOnClickSwitchGridlineInIcon);
		btnOnOffGridlineInIcon.SetState (sData.isGridlineInIconView, true);

		btnOnOffEnergySaving.SetCallbackOnClick(CallbackOnClickSwitchEnergySaving);
		btnOnOffEnergySaving.SetState (sData.isEnergySavingMode, true);

		textSaveLocation.text = AppManager.Instance.GetSaveLocationString();
		RectTransform rectSaveLoc = textSaveLocation.GetComponent<RectTransform> ();
		// The location text is given a width of 400 and an x offset of -5.
		rectSaveLoc.sizeDelta = new Vector2 ( 400, rectSaveLoc.sizeDelta.y );
		rectSaveLoc.anchoredPosition = new Vector2 (-5, rectSaveLoc.anchoredPosition.y);
		textCaptSaveLocation.color = new Color( 0.2784314f, 0.2666667f, 0.2039216f ) ;

		// The save location row is shown as plain text: its button is made non-interactive and its
		// arrow hidden.
		btnSaveLocation.GetComponent<Button>().interactable = false;
		objSaveLocationArrow.SetActive(false);
	}

	#region OnClickDefaultGroupIcon
	public void	EndEditRootGroupName() {

		// Saving only when the text differs avoids a write and a list refresh when editing ends
		// with no change.
		if( SettingData.Instance.topLevelGroupName != inputRootGroupName.text ) {
			SettingData.Instance.SetAndSaveKeyTopLvGrpName ( inputRootGroupName.text );
			SetRefreshFlagOn ();
		}

	}

	public void	EndEditDateLabel() {

		// The default date label is saved without a list refresh, unlike the group name above.
		if( SettingData.Instance.defaultDateLabel != inputDefaultDateLabel.text ) {
			SettingData.Instance.SetAndSaveKeyDfltDateLbl ( inputDefaultDateLabel.text );
		}
	}

	public void	OnClickDefaultGroupIcon() {
		targetIconForSelect = 0;
		ShowSelectIconScene ();
	}

	public void	OnClickDefaultItemIcon() {
		targetIconForSelect = 1;
		ShowSelectIconScene ();
	}
	#endregion

	#region OnClickSuffix
	public void	EndEditSuffix() {
		if( SettingData.Instance.defaultNumerative != inputDefaultSuffix.text ) {
			SettingData.Instance.SetAndSaveKeyDfltNumerative ( inputDefaultSuffix.text );
		}
	}
	#endregion

	#region OnClickDefaultRange
	void CallbackSegDefaultRange(int n) {
		// Saves the segment's current selectedIndex as the default fewer/more choice.
		SettingData.Instance.SetAndSaveKeyDfltFewerMore ( segDefaultRange.selectedIndex );
	}
	#endregion

	#region	CallbackOnClickConfirmDelete
	void CallbackOnClickSwitchConfirmDelete( bool b ) {
		SettingData.Instance.SetAndSaveKeyDelConfirm (  b  );
	}
	#endregion

	#region OnClickScreenLock
	public void	OnClickScreenLock() {
        // Raycasts on this screen stay off until OnCompleteScreenLockSettingCanvasHidden, so taps
        // are ignored while the sub-screen is loading or open.
        GetComponent<GraphicRaycaster> ().enabled = false;
		AppManager.Instance.LoadSceneAdditive ("ScreenLockSettingScene", CallbackScreenLockSettingSceneLoaded);
	}

	void CallbackScreenLockSettingSceneLoaded( GameObject objRoot ) {
		Debug.Log ("CallbackScreenLockSettingSceneLoaded:" + objRoot.name );
		ScreenLockSettingController menu = objRoot.GetComponent<ScreenLockSettingController> ();
		// The screen lock controller is the only sub-screen controller here that is handed the
		// parent CanvasController.
		menu.canvCtrl = GetComponentInParent<CanvasController> ();
		menu.Show (OnCompleteScreenLockSettingCanvasShown, OnCalledScreenLockSettingCanvasHide, OnCompleteScreenLockSettingCanvasHidden);

		// Slides this screen and the footer left while the sub-screen animates in.
		MoveLeft ();
	}

	void OnCompleteScreenLockSettingCanvasShown() {
		// Once the sub-screen is fully shown, this canvas and the footer are hidden.
		GetComponent<Canvas> ().enabled = false;
		GetComponentInParent<CanvasController> ().OnOffFooterMenu( false );
	}

	void OnCalledScreenLockSettingCanvasHide() {
		GetComponent<Canvas> ().enabled = true;
		MoveBack ();

		// iScreenLock is read again because the sub-screen may have changed it.
		textScreenLock.text = DataManager.Instance.GetLocalString ( GlobalDefine.DF_SCREEN_LOCK_TEXTS [ SettingData.Instance.iScreenLock ]  );
	}

	void OnCompleteScreenLockSettingCanvasHidden() {
		GetComponent<GraphicRaycaster> ().enabled = true;
		// The scene is unloaded only after its hide animation has finished.
		AppManager.Instance.UnloadSceneAdditived ("ScreenLockSettingScene");
	}
	#endregion

	#region OnCickDispSettingForGrid
	public void	OnCickDisplaySettingForGrid() {
		GetComponent<GraphicRaycaster> ().enabled = false;
		AppManager.Instance.LoadSceneAdditive (
			"DispSettingGridScene"
			, CallbackDispSettingGridSceneLoaded
		);
	}

	void CallbackDispSettingGridSceneLoaded(	GameObject objRoot ) {
		Debug.Log ("CallbackDispSettingGridSceneLoaded:" + objRoot.name);
		DispSettingGridController menu = objRoot.GetComponent<DispSettingGridController> ();
		menu.Show ( OnCompleteDispSettingGridCanvasShown, OnCalledDispSettingGridCanvasHide, OnCompleteDispSettingGridCanvasHidden);
		MoveLeft ();
	}

	void OnCompleteDispSettingGridCanvasShown() {
		GetComponent<Canvas> ().enabled = false;
		GetComponentInParent<CanvasController> ().OnOffFooterMenu ( false );
	}

	void OnCalledDispSettingGridCanvasHide() {
		GetComponent<Canvas> ().enabled = true;
		MoveBack ();
		// The list refresh is requested on every return from the grid display screen, whether or
		// not anything there was changed.
		SetRefreshFlagOn ();
	}

	void OnCompleteDispSettingGridCanvasHidden() {
		GetComponent<GraphicRaycaster> ().enabled = true;
		AppManager.Instance.UnloadSceneAdditived ("DispSettingGridScene");
	}
	#endregion

	#region CallbackOnClickSwitchClearDate
	void CallbackOnClickSwitchClearDate( bool b ) {
		SettingData.Instance.SetAndSaveKeyClearDate ( b );
	}
	#endregion

	#region CallbackOnClickSwitchCopyDate
	void CallbackOnClickSwitchCopyDate( bool b ) {
		SettingData.Instance.SetAndSaveKeyCopyDate ( b );
	}
	#endregion

	#region CallbackOnClickSwichBadge
	void CallbackOnClickSwitchBadge( bool b ) {
		SettingData.Instance.SetAndSaveKeyIconBadge ( b );
		// Permission is requested only when the badge is switched on; switching it off only saves
		// the setting.
		if (SettingData.Instance.isIconBadge) {
			Singleton<ISN_LocalNotificationsController>.Instance.RequestNotificationPermissions ();
		}
	}
	#endregion

	#region CallbackOnClickSwichNotification
	void CallbackOnClickSwitchNotification( bool b ) {
		SettingData.Instance.SetAndSaveKeyNotification ( b );
		if (SettingData.Instance.isNotification) {
			Singleton<ISN_LocalNotificationsController>.Instance.RequestNotificationPermissions ();
		}
	}

	public void OnClickNotificationTimeButton() {
		CanvasController ctrl = GetComponentInParent<CanvasController> ();
		// The chosen time comes back through CallbackNotificationTimeChoose as an int, which is
		// saved and formatted for the label by GetTimeString.
		ctrl.ShowTimeInputDialog (SettingData.Instance.iNotificationTime, CallbackNotificationTimeChoose, true);
	}

	void CallbackNotificationTimeChoose( int n ){
		SettingData.Instance.SetAndSaveKeyNotificationTM ( n );
		textNotificationTime.text = DataManager.Instance.GetTimeString ( n );
	}
	#endregion

	#region　CallbackSegNewItem
	void CallbackSegNewItem ( int n ) {
		// Index 0 saves true, meaning new items go at the head; any other index saves false.
		SettingData.Instance.SetAndSaveKeyNewOrderHead ( segNewItem.selectedIndex == 0 );
	}
	#endregion

	#region OnClickTranslation
	public void	OnClickTranslation() {
		GetComponent<GraphicRaycaster> ().enabled = false;
		AppManager.Instance.LoadSceneAdditive (
			"TranslationScene"
			, CallbackTranslationSceneLoaded
		);
	}

	void CallbackTranslationSceneLoaded(	GameObject objRoot ) {
		Debug.Log ("CallbackTranslationSceneLoaded:" + objRoot.name);
		TranslationController menu = objRoot.GetComponent<TranslationController> ();
		menu.Show ( OnCompleteTranslationCanvasShown, OnCalledTranslationCanvasHide, OnCompleteTranslationCanvasHidden);
		MoveLeft ();
	}

	void OnCompleteTranslationCanvasShown() {
		GetComponent<Canvas> ().enabled = false;
		GetComponentInParent<CanvasController> ().OnOffFooterMenu ( false );
	}

	void OnCalledTranslationCanvasHide() {
		GetComponent<Canvas> ().enabled = true;
		MoveBack ();
	}

	void OnCompleteTranslationCanvasHidden() {
		GetComponent<GraphicRaycaster> ().enabled = true;
		AppManager.Instance.UnloadSceneAdditived ("TranslationScene");
	}
	#endregion

	#region CallbackSegDateOrder
	void	CallbackSegDateOrder( int n ) {
		// Date order changes how dates are formatted in lists, so a refresh is requested.
		SettingData.Instance.SetAndSaveKeyDateFmtYMDOrder ( segDateOrder.selectedIndex );
		SetRefreshFlagOn ();
	}
	#endregion

	#region CallbackOnClickSwitchZeroSuppress
	void CallbackOnClickSwitchZeroSuppress( bool b ) {
		SettingData.Instance.SetAndSaveKeyDateFmtZeroSuppres ( b );
		SetRefreshFlagOn ();
	}
	#endregion

	#region CallbackSegShareType
	void CallbackSegShareType( int n ) {
		SettingData.Instance.SetAndSaveKeyShareType ( segShareType.selectedIndex );
	}
	#endregion

	#region EndEditDataDelim
	public void EndEditDateDelim() {
		if (SettingData.Instance.dateFmtDelimiter != inputDateDelim.text) {
			SettingData.Instance.SetAndSaveKeyDateFmtDelimiter ( inputDateDelim.text );
			SetRefreshFlagOn ();
		}
	}
	#endregion

	#region CallbackOnClickGridlineInList
	void CallbackOnClickSwitchGridlineInList( bool b ) {
		SettingData.Instance.SetAndSaveKeyGridlineInListView ( b );
		SetRefreshFlagOn ();
	}
	#endregion

	#region CallbackOnClickGridlineInGrid
	void CallbackOnClickSwitchGridlineInGrid( bool b ) {
		SettingData.Instance.SetAndSaveKeyGridlineInGridView ( b );
		SetRefreshFlagOn ();
	}
	#endregion

	#region CallbackOnClickGridlineInIcon
	void CallbackOnClickSwitchGridlineInIcon( bool b ) {
		SettingData.Instance.SetAndSaveKeyGridlineInIconView ( b );
		SetRefreshFlagOn ();
	}
	#endregion

	#region CallbackOnClickSwitchEnergySaving
	void CallbackOnClickSwitchEnergySaving( bool b ) {
		SettingData.Instance.SetAndSaveKeyEnergySavingMode ( b );
	}
	#endregion

	#region EndEditDecimalPoint
	public void EndEditDecimalPoint() {
		string	endStr = inputDecimalPoint.text;
		// Keeps only the first character and writes it back to the field, e.g. ",." becomes ",";
		// an empty field stays empty and is saved if it differs.
		if (1 < endStr.Length) {
			endStr = endStr.Substring (0, 1);
			inputDecimalPoint.text = endStr;
		}

		if (SettingData.Instance.decimalPoint != endStr) {
			SettingData.Instance.SetAndSaveKeyDecimalPoint (endStr);
			SetRefreshFlagOn ();
		}
	}
	#endregion

	private void ShowSelectIconScene () {
		// The icon picker disables canvSetting's raycaster rather than this component's, and does
		// not slide this screen left.
		canvSetting.GetComponent<GraphicRaycaster>().enabled = false;
		AppManager.Instance.LoadSceneAdditive("SelectIconScene", CallbackSelectIconSceneLoaded);
	}

	void CallbackSelectIconSceneLoaded(	GameObject objRoot ) {
		Debug.Log ("CallbackSelectIconSceneLoaded:" + objRoot.name);
		SelectIconController menu = objRoot.GetComponent<SelectIconController> ();

		// The picker opens on the currently stored ID of whichever icon is being changed.
		int iID = ( targetIconForSelect == 0 ? SettingData.Instance.defaultFolderIconID : SettingData.Instance.defaultItemIconID );
		menu.Show ( iID, OnCompleteSelectIconCanvasShown, OnCalledSelectIconCanvasHide, OnCompleteSelectIconCanvasHidden);
	}

	void OnCompleteSelectIconCanvasShown() {
        canvSetting.GetComponent<Canvas>().enabled = false;
        GetComponentInParent<CanvasController> ().OnOffFooterMenu ( false );

    }

    void OnCalledSelectIconCanvasHide( int selectedIconID ) {
		// Unlike the other sub-screens, the footer and raycaster are restored here, at the start
		// of hiding, not in the hidden callback.
		GetComponentInParent<CanvasController> ().OnOffFooterMenu ( true );
        canvSetting.GetComponent<Canvas>().enabled = true;
        canvSetting.GetComponent<GraphicRaycaster>().enabled = true;

        // Only a positive ID is saved; zero or a negative value leaves both settings and images
        // unchanged. The image is reloaded from the saved setting.
        if ( 0 < selectedIconID ) {
			if (targetIconForSelect == 0) {
				SettingData.Instance.SetAndSaveKeyDfltFldrIconID (  selectedIconID );
				imgDefaultGroupIcon.texture = DataManager.Instance.GetIconTextureWithID ( SettingData.Instance.defaultFolderIconID, true, true );
			} else {
				SettingData.Instance.SetAndSaveKeyDfltItemIconID (  selectedIconID );
				imgDefaultItemIcon.texture = DataManager.Instance.GetIconTextureWithID ( SettingData.Instance.defaultItemIconID, true, true );
			}
		}
	}

	void OnCompleteSelectIconCanvasHidden() {
        AppManager.Instance.UnloadSceneAdditived ("SelectIconScene");
	}

	#region OnClickSaveLocation
	public void	OnClickSaveLocation() {

		// Snapshot taken before the sub-screen can change the preference.
		tempUseICloudFlag = PlayerPrefs.GetInt( "UseICloud", 0);
		GetComponent<GraphicRaycaster> ().enabled = false;
		AppManager.Instance.LoadSceneAdditive (
			"SaveLocationScene"
			, CallbackSaveLocationSceneLoaded
		);
	}

	void CallbackSaveLocationSceneLoaded(	GameObject objRoot ) {
		Debug.Log ("CallbackSaveLocationSceneLoaded:" + objRoot.name);
		SaveLocationMngController menu = objRoot.GetComponent<SaveLocationMngController> ();
		menu.Show ( OnCompleteSaveLocationCanvasShown, OnCalledSaveLocationCanvasHide, OnCompleteSaveLocationCanvasHidden);
		MoveLeft ();
	}

	void OnCompleteSaveLocationCanvasShown() {
		GetComponent<Canvas> ().enabled = false;
		GetComponentInParent<CanvasController> ().OnOffFooterMenu ( false );
	}

	void OnCalledSaveLocationCanvasHide() {
		// The location text is re-read only if the "UseICloud" preference changed while the
		// sub-screen was open.
		if( tempUseICloudFlag != PlayerPrefs.GetInt( "UseICloud", 0))
		{
			textSaveLocation.text = AppManager.Instance.GetSaveLocationString();	// 選択された保存先ファイルパスに変更
		}
		GetComponent<Canvas> ().enabled = true;
		MoveBack ();
	}

	void OnCompleteSaveLocationCanvasHidden() {
		GetComponent<GraphicRaycaster> ().enabled = true;
		AppManager.Instance.UnloadSceneAdditived ("SaveLocationScene");
	}
	#endregion

	void SetRefreshFlagOn() {
		// Delegates the refresh request to the parent CanvasController.
		CanvasController ctrl = GetComponentInParent<CanvasController>();
		ctrl.SetInventoryListRefresh ();
	}

	#region MoveLeft, MoveBack
	public void	MoveLeft() {
		// Slides rectBase left by its own width after a delay, e.g. a width of 750 moves it to x
		// -750; the footer is moved by CanvasController.
		LeanTween.moveX (rectBase, -rectBase.rect.width, AppManager.animeLeftTime).setDelay ( AppManager.animeLeftDelay );
		CanvasController ctrl = GetComponentInParent<CanvasController>();
		ctrl.MoveLeftFooterMenu ();
	}

	public void	MoveBack() {
		// Returns rectBase to x 0 with the back timings; the footer is moved back too.
		LeanTween.moveX (rectBase, 0, AppManager.animeBackTime).setDelay ( AppManager.animeBackDelay );
		CanvasController ctrl = GetComponentInParent<CanvasController>();
		ctrl.MoveBackFooterMenu ();
	}
	#endregion

	#region Link
	public void OnClickWasabiLink () {
		// Opens one of two pages depending on AppManager.IsJP.
		if (AppManager.IsJP) {
			Application.OpenURL ("http://app-maker.example/work/");
		} else {
			Application.OpenURL ("http://app-maker.example/work/en.html");
		}
	}

	public void OnClickPaidVersion() {
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.inventory");
	}

	public void OnClickFreeVersion() {
		if (AppManager.IsJP) {
			Application.OpenURL ("https://itunes.apple.com/app/idFREE_APP_ID_JP?mt=8");
		} else {
			Application.OpenURL ("https://itunes.apple.com/app/idFREE_APP_ID_EN?mt=8");
		}
	}
	#endregion

	#region　ScrollTop
	public void OnClickScrollTop() {

		Debug.Log ("OnClickScrollTop");

		// Tweens normalizedPosition from its current value to (1, 1) over 0.2 seconds, writing
		// each interpolated value back; 1 on the vertical axis is the top.
		LeanTween.value(
			gameObject,
			scrollContent.normalizedPosition,
			Vector2.one,
			0.2f
		).setOnUpdate( (Vector2 val) => {
			scrollContent.normalizedPosition = val;
		});
	}
	#endregion

}
