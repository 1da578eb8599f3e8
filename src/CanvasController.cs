/*
 * Switches among five tab canvases, showing one at a time and lighting the matching footer menu
 * item, and forwards dialog requests to the number, calendar, time and history dialogs it holds.
 * On start it opens the list tab and runs a chained sync: first the database file, then, if the
 * table count checks out, the icon image files it lists. Going to the background schedules local
 * notifications and the app icon badge from warning counts; returning may show the screen lock.
 * Tab switches are ignored while a drag slide is moving and may show an interstitial ad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour {
#pragma warning disable 649
    [SerializeField] Canvas canvFooterMenu;
    [SerializeField] RectTransform rectBaseFooterMenu;
    [SerializeField] Canvas canvList;
    [SerializeField] Canvas canvCheck;
    [SerializeField] Canvas canvNotes;
    [SerializeField] Canvas canvSearch;
    [SerializeField] Canvas canvSetting;
    [SerializeField] GameObject objDialogItemRegistLimit;

    [SerializeField] FooterMenuItem menuItemList;
    [SerializeField] FooterMenuItem menuItemCheck;
    [SerializeField] FooterMenuItem menuItemNotes;
    [SerializeField] FooterMenuItem menuItemSearch;
    [SerializeField] FooterMenuItem menuItemSetting;

    [SerializeField] NumberInputDialog inputNumberDialog;
    [SerializeField] CalenderController      calenderDialog;
    [SerializeField] TimeInputDialog         timeInputDialog;
    [SerializeField] SelectInputHistoryController inputHistoryDialog;

    [SerializeField] GameObject objBadge;
    [SerializeField] RectTransform rectBadgeImageBG;
    [SerializeField] Text     textBadge;
#pragma warning restore

    /// <summary>
    /// Bit flags tested against ISN_LocalNotificationsController.AllowedNotificationsType to see
    /// whether badges and alerts are permitted.
    /// </summary>
    const int NOTIFY_ALLOWED_BADGE = 1;
    const int NOTIFY_ALLOWED_ALERT = 4;

    List<Canvas> canvasList = new List<Canvas>();
    List<FooterMenuItem> menuList = new List<FooterMenuItem>();


	// Use this for initialization
	void Start () {
        // This key is written as 0 on every start.
        PlayerPrefs.SetInt("FlagFirstRun", 0);

        objBadge.SetActive( false );

        AddAllCanvas();
        HideAllCanvas();
        AddAllFooterMenu();

        canvList.gameObject.SetActive(true);
        canvList.enabled = true;
        menuItemList.ChangeMenuOnOff( true );
        AppManager.Instance.HideDummyCanvas();

        // The coroutine calls OnSyncCheckCompleted when the wait ends, and that callback starts a
        // second wait for the image files.
        StartCoroutine( AppManager.Instance.WaitForSyncDBFile( OnSyncCheckCompleted ) );

        // At launch any positive lock setting shows the lock, while OnApplicationPause shows it on
        // resume only for the value 2.
        if( 0 < SettingData.Instance.iScreenLock ) {
            // 起動時
            AppManager.Instance.ShowScreenLock();
        }
	}

    void OnSyncCheckCompleted() {
        // With the wrong table count an error is shown and the image sync is never started.
        if( !AppManager.Instance.IsCorrectTableCount() ) {
            AppManager.Instance.ShowNoDBError();
            return;
        }
        var list = DataManager.Instance.SelectOrgIconFilenameList();
        StartCoroutine( AppManager.Instance.WaitForSyncDBFile( OnSyncImageFileCompleted, list.ToArray() ) );
    }

    void OnSyncImageFileCompleted() {
    }

    void AddAllCanvas() {
        canvasList.Add( canvList );
        canvasList.Add( canvCheck );
        canvasList.Add( canvNotes );
        canvasList.Add( canvSearch );
        canvasList.Add( canvSetting );
    }
    void HideAllCanvas() {
        foreach( Canvas c in canvasList ) {
            c.enabled = false;
            c.gameObject.SetActive( false );
        }
    }

    void AddAllFooterMenu() {
        menuList.Add( menuItemList );
        menuList.Add( menuItemCheck );
        menuList.Add( menuItemNotes );
        menuList.Add( menuItemSearch );
        menuList.Add( menuItemSetting );
    }
    void ChangeAllMenuItemOff() {
        foreach( FooterMenuItem item in menuList ) {
            item.ChangeMenuOnOff( false );
        }
    }

    public void MoveLeftFooterMenu() {
        // Input on the footer is turned off during the slide and back on when the tween completes,
        // so taps can't land mid-move. Example: a footer 750 wide slides to x = -225, 30% of its
        // width.
        canvFooterMenu.GetComponent<GraphicRaycaster>().enabled = false;
        LeanTween.moveX( rectBaseFooterMenu, -(rectBaseFooterMenu.rect.width * 0.3f), GlobalDefine.DF_ANITIME_MOVE_BGPAGE ).setOnComplete( ()=>{
            canvFooterMenu.GetComponent<GraphicRaycaster>().enabled = true;
        });
    }
    public void MoveBackFooterMenu() {
        OnOffFooterMenu(true);
        canvFooterMenu.GetComponent<GraphicRaycaster>().enabled = false;
        LeanTween.moveX( rectBaseFooterMenu, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE ).setOnComplete( ()=>{
            canvFooterMenu.GetComponent<GraphicRaycaster>().enabled = true;
        });
    }

    public void OnOffFooterMenu( bool isOn ) {
        canvFooterMenu.enabled = isOn;
        canvFooterMenu.gameObject.SetActive( isOn );
    }

    public RectTransform GetFooterMenuRect() {
        return rectBaseFooterMenu;
    }

    void OnApplicationPause(bool pauseStatus) {
        // pauseStatus true means the app is going to the background, which is when notifications
        // and the badge are scheduled.
        if( pauseStatus ) {
            // Backgraund
            SetBadgeAndNotification();
        } else {
            // FrontGrand
            if( SettingData.Instance.iScreenLock == 2 ) {
                // 復帰時
                AppManager.Instance.ShowScreenLock();
            }
        }
    }

    void SetBadgeAndNotification() {
        // 現在有効な設定取得
        if( (SettingData.Instance.isIconBadge || SettingData.Instance.isNotification) ) {
            int allowed = ISN_LocalNotificationsController.AllowedNotificationsType;
            Debug.Log( "Current Notifications Settins: " + allowed.ToString() );

            int nowWarnings = 0;
            // nowWarnings is the warning count for the present, and it is also the starting point
            // that future counts must beat before a notification is scheduled.
            DataManager.Instance.SelectItemListForCheckList( out nowWarnings, true, 0 );
            Debug.Log( "Current Warnings:" + nowWarnings );

            // 通知許可ダイアログによるバッジ許可があるか？
            bool isIconOn = ((SettingData.Instance.isIconBadge) && ((allowed & NOTIFY_ALLOWED_BADGE) != 0));
        
            // 通知が有効化されており、且つ通知許可がされているか？
            if( (SettingData.Instance.isNotification) && (allowed & NOTIFY_ALLOWED_ALERT) != 0 ) {
                // ローカル通知・持ち数：バッジと賞味期限warn件数を取得して、差分での増加通知データがあれば新規通知ともに取得
                // ※通知はバッジも同様なのでバッジ演算を使用
                List<int> notifyDateList = DataManager.Instance.GetNotifyDateList();

                // 通知からWarning数の増加を判定し、新規通知するもの
                int countNewWarnings = 0;
                // A notification is scheduled only for dates whose count is higher than every
                // count before it. Example: now 2, dates giving 3, 3, 5 schedule at the first date
                // (badge 3) and the third (badge 5); the second repeats 3 and is skipped.
                int highestWarnings = nowWarnings;
                foreach( int date in notifyDateList ) {
                    int warningsAtNotify = 0;
                    DataManager.Instance.SelectItemListForCheckList( out warningsAtNotify, true, date );

                    if( 0 < warningsAtNotify && highestWarnings < warningsAtNotify ) {
                        // 現在値以上のデータの有効通知は加算する
                        countNewWarnings ++;
                        highestWarnings = warningsAtNotify;

                        // Combines the notification date with the time of day from the settings.
                        DateTime dtNotify = DataManager.Instance.GetDatetimeWithYYYYMMDDandHHMM( date, SettingData.Instance.iNotificationTime );

                        ISN_LocalNotification localNotify = new ISN_LocalNotification( dtNotify, DataManager.Instance.GetLocalString("Check My Inventory"), false);
                        if( isIconOn ) {    // iconバッジバッジ通知領域
                            localNotify.SetBadgesNumber( warningsAtNotify );
                        }

                        // 指定した通知日時に、現在有効な通知数で通知登録する
                        localNotify.Schedule();
                    }
                    // The loop stops once more than five have been scheduled, that is after the
                    // sixth.
                    if( countNewWarnings > 5 ) {
                        // 通知の容量（最大６件）上限に達したら終了
                        break;
                    }
                }
            }


            // The badge shows the current count even when alerts are not permitted, as long as
            // badges are.
            if( isIconOn ) {
                // iconバッジ更新
                ISN_LocalNotificationsController.Instance.ApplicationIconBadgeNumber( nowWarnings );
            }

        } else {
            // バッジもクリアしておく
            ISN_LocalNotificationsController.Instance.ApplicationIconBadgeNumber( -1 );
        }

    }


    void CheckAndShowInsteAd() {
        // タブ切り替え時にインステ表示出すかのチェック
        if( DataManager.Instance.IsHitInterstitialDisplay() ) {
            DataManager.Instance.ShowAdMobInterstitial();
        }
    }

    /// <summary>
    /// Each Show method follows the same order: hide every canvas, enable one, reset all footer
    /// items and light one, then let that tab refresh itself.
    /// </summary>
    public void ShowListCanvas() {
        // 移動中なら何もせず終わる
        if( DataManager.Instance.isDragSlideMoving ) {
            return;
        }
        HideAllCanvas();
        canvList.gameObject.SetActive(true);
        canvList.enabled = true;
        ChangeAllMenuItemOff();
        menuItemList.ChangeMenuOnOff( true );
        
        var listcont = canvList.GetComponent<InventoryListController>();
        // The list is reloaded only when SetInventoryListRefresh has flagged it since the last
        // reload.
        if( listcont.isRefleshList ) {
            Debug.Log ("--------------- Refresh Inventory List");
            listcont.RefreshList();
        }
        
        CheckAndShowInsteAd();
    }
    public void ShowListCanvasWithParent( int parentID ) {
        // 移動中なら何もせず終わる
        if( DataManager.Instance.isDragSlideMoving ) {
            return;
        }
        HideAllCanvas();
        canvList.gameObject.SetActive(true);
        canvList.enabled = true;
        ChangeAllMenuItemOff();
        menuItemList.ChangeMenuOnOff( true );
        var listcont = canvList.GetComponent<InventoryListController>();
        listcont.ChangeCurrentAndShow( parentID );

        CheckAndShowInsteAd();
    }

    public void ShowCheckCanvas() {
        // 移動中なら何もせず終わる
        if( DataManager.Instance.isDragSlideMoving ) {
            return;
        }
        HideAllCanvas();
        canvCheck.gameObject.SetActive(true);
        canvCheck.enabled = true;
        ChangeAllMenuItemOff();
        menuItemCheck.ChangeMenuOnOff( true );
        canvCheck.GetComponent<InventoryCheckListController>().Show();
        
        CheckAndShowInsteAd();
    }

    public void ShowNotesCanvas() {
        // 移動中なら何もせず終わる
        if( DataManager.Instance.isDragSlideMoving ) {
            return;
        }

        // Read before HideAllCanvas deactivates it, so Show learns whether this tab was already
        // the one on screen.
        bool isActive = canvNotes.gameObject.activeSelf;
        HideAllCanvas();
        canvNotes.gameObject.SetActive(true);
        canvNotes.enabled = true;
        ChangeAllMenuItemOff();
        menuItemNotes.ChangeMenuOnOff( true );
        canvNotes.GetComponent<TabNotesController>().Show( isActive );

        CheckAndShowInsteAd();
    }

    public void ShowSearchCanvas() {
        // 移動中なら何もせず終わる
        if( DataManager.Instance.isDragSlideMoving ) {
            return;
        }
        // Same as the notes tab: the state is taken before hiding, so re-tapping the active tab
        // can be told apart from switching to it.
        bool isActive = canvSearch.gameObject.activeSelf;
        HideAllCanvas();
        canvSearch.gameObject.SetActive(true);
        canvSearch.enabled = true;
        ChangeAllMenuItemOff();
        menuItemSearch.ChangeMenuOnOff( true );
        canvSearch.GetComponent<InventorySearchController>().Show( isActive );

        CheckAndShowInsteAd();
    }

    public void ShowSettingCanvas() {
        // 移動中なら何もせず終わる
        if( DataManager.Instance.isDragSlideMoving ) {
            return;
        }
        HideAllCanvas();
        canvSetting.gameObject.SetActive(true);
        canvSetting.enabled = true;
        ChangeAllMenuItemOff();
        menuItemSetting.ChangeMenuOnOff( true );
        canvSetting.GetComponent<SettingController>().Show();

        CheckAndShowInsteAd();
    }

    public void ShowDialogItemRegistLimit() {
        objDialogItemRegistLimit.SetActive( true );
    }

    public void OnClickAppAtoreButton() {
        // Android
        Application.OpenURL( "https://play.google.com/store/apps/details?id=jp.co.evvador.myinventory" );
    }
    public void OnClickAppAtoreLTButton() {
        // IOS
        if( AppManager.IsJP ) {
            Application.OpenURL( "https://itunes.apple.com/app/id407926794?mt=8" );
        } else {
            Application.OpenURL( "https://itunes.apple.com/app/id428419068?mt=8" );
        }
    }
    public void OnClickLimitDialogClose() {
        objDialogItemRegistLimit.SetActive( false );
    }

    public void SetInventoryListRefresh() {
        // 条件が一致するアイテムリストの再読み込みをさせるフラグ
        canvList.GetComponent<InventoryListController>().isRefleshList = true;
    }

    public void ShowNumberInputDialog( NumberDialogModel dialogMdl, Action<NumberDialogModel> callbackChoose, Action callbackCancel ) {
        inputNumberDialog.ShowDialog( dialogMdl, callbackChoose, callbackCancel );
    }

    public void ShowCalenderDialog( int selectedYMD, Action<int> callback ) {
        calenderDialog.ShowDialog( selectedYMD, callback );
    }

    public void HideCalenderDialog() {
        calenderDialog.HideDialog();
    }

    public void ShowTimeInputDialog( int selectedHM, Action<int> callback, bool isBGOn = false ) {
        timeInputDialog.ShowDialog( selectedHM, callback, isBGOn );
    }
    public void HideTimeInputDialog() {
        timeInputDialog.HideDialog();
    }

    public void ShowInputHistoryDialog( SelectInputHistoryController.HistoryType historyType, Action<string> callbackChoose, Action callbackCancel = null ) {
        inputHistoryDialog.ShowDialog( historyType, callbackChoose, callbackCancel );
    }

    public void SetBadgeNumber( int num ) {
        if( 0 < num ) {
            objBadge.SetActive( true );
            textBadge.text = num.ToString();
            Vector2 vct = rectBadgeImageBG.sizeDelta;
            // The badge background grows with the number but never below 36. Example: text 14 wide
            // gives 36; text 40 wide gives 50.
            vct.x = Mathf.Max( textBadge.preferredWidth + 10.0f, 36.0f );
            rectBadgeImageBG.sizeDelta = vct;
        } else {
            objBadge.SetActive( false );
        }
    }
}
