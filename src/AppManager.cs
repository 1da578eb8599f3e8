/*
 * Keeps one instance alive across scene loads, creates a local data folder, and on start picks the
 * first additive scene to load: the initial scene on first run, or the main scene once the SQLite
 * database file exists and holds the expected number of T_ tables. If other scenes are already
 * open at start, it unloads every loaded scene except the active one, waits until only one scene
 * remains, and then takes the same branch. Other scenes also use it for shared UI services: canvas
 * fades, additive loads that hand back a root object, a confirmation dialog, fonts, dates packed
 * into integers, sharing, and a date-gated store review prompt. It also runs a four-digit passcode
 * lock, whose digits sit in a StringBuilder and whose busy flag blocks input while a short delayed
 * check runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Text;
using UnityEngine.SceneManagement;

public class AppManager : MonoBehaviour
{
    //==============================================================
    //ローカルDBファイルの保存パス
    //==============================================================
    public static string pathLocalDB = string.Empty;

    //==============================================================
    //アニメーションのパラメータを設定
    //==============================================================
    //==============================================================
    public static readonly float animeLeftTime = 0.35f;
    /// <summary>
    /// Tween durations and delays in seconds, exposed as read-only statics for other scripts;
    /// nothing in this class reads them.
    /// </summary>
    public static readonly float animeLeftDelay = 0.15f;
    public static readonly float animeBackTime = 0.3f;
    public static readonly float animeBackDelay = 0.07f;
    public static readonly float animeTime = 0.3f;
    public static readonly float animeDelay = 0.07f;
    //==============================================================
    //--------------------------------------------------------------
    //--------------------------------------------------------------

    [SerializeField] private GameObject objSyncMessage;

    /// <summary>
    /// Shown by ShowFatalError together with the message text below; nothing here hides it again.
    /// </summary>
    [SerializeField] private GameObject objCanvasError;
    [SerializeField] private Text textErrorMessage;

    [SerializeField] private GameObject objCanvasDummy;
    /// <summary>
    /// On iPad, CallbackNativeSystemCheck focuses this field once and then unfocuses it.
    /// </summary>
    [SerializeField] private InputField inputDummy;

    [SerializeField] private CommonActionPanelController commonActionPanelCtrl;

    //==============================================================
    //Normal/Bold Font
    //==============================================================
    [SerializeField] private Font normalFont;
    [SerializeField] private Font boldFont;
    //==============================================================

    [SerializeField] private CanvasGroup canvScreeLock;
    /// <summary>
    /// One indicator per entered digit, indexed by how many digits have been typed, so it needs at
    /// least four entries or OnClickNumberOnScreenLock goes out of range.
    /// </summary>
    [SerializeField] private GameObject[] objCodeDisplay;
    [SerializeField] private GameObject objErrorPassCode;

    /// <summary>
    /// Read from PlayerPrefs in Start, and it decides whether InitialScene or MainScene is loaded.
    /// </summary>
    public bool isFirstRun;

    /// <summary>
    /// Stored by LoadSceneAdditive and called once by OnLoadSceneAdditiveCallback; a second
    /// LoadSceneAdditive before the first load finishes replaces it.
    /// </summary>
    private System.Action<GameObject> callbackLoadSceneAdditive;
    /// <summary>
    /// True while a complete four-digit code waits for its delayed check; both keypad handlers
    /// return early while it is set.
    /// </summary>
    private bool isCheckingPassCode;

    //==============================================================
    //Singleton Instance
    //==============================================================
    public static AppManager Instance { get; private set; }
    //==============================================================
    //==============================================================

    public static bool IsJP
    {
        get
        {
            // Chooses between the Japanese and English message strings based on the device
            // language, not an in-app setting.
            return Application.systemLanguage == SystemLanguage.Japanese;
        }
    }


    //==============================================================
    //ネイティブから取得した情報
    //==============================================================
    public bool IsIPad { get; set; }
    /// <summary>
    /// Filled only by CallbackNativeSystemCheck from the native text; defaults remain until that
    /// callback gets at least three characters.
    /// </summary>
    public int ScreenScale { get; set; }
    public string AppVersion { get; set; }
    public bool IsNativeCheckOK { get; set; }
    //==============================================================
    //--------------------------------------------------------------
    //--------------------------------------------------------------

    private readonly string ErrMsgDBJP = "データベースが存在しないか、不整合があります。";
    private readonly string ErrMsgDBEn = "Database does not exist or there is inconsistency.";

    /// <summary>
    /// Digits typed on the lock screen so far, from zero to four.
    /// </summary>
    private StringBuilder sbPassCode = new StringBuilder(string.Empty);


    //==============================================================
    //Awakeメソッド=================================================
    //==============================================================
    private void Awake()
    {
        //■開発用
        UnityEngine.Debug.unityLogger.logEnabled = false;

        //ローカルDBファイルの保存パスの作成
        pathLocalDB = Path.Combine(Application.persistentDataPath, "Documents");
        // Runs before the singleton check, so a duplicate instance also ensures the folder exists
        // before it is destroyed.
        if (!Directory.Exists(pathLocalDB))
        {
            Directory.CreateDirectory(pathLocalDB);
        }

        Debug.Log("AppManager Awake()");

        //==============================================================
        //Singleton [特定のスクリプトでは、Awake()で実行しない/StartCoroutineが使えないため]
        //==============================================================
        if (Instance != null)
        {
            // A second AppManager, for example from reloading the bootstrap scene, removes itself
            // and returns so Instance keeps pointing at the first one.
            Destroy(this.gameObject);
            return;
        }
        else
        {
            Instance = this;
            // Survives scene unloads so that Instance and the shared UI objects stay valid for the
            // other scenes.
            DontDestroyOnLoad(this.gameObject);
        }
        //==============================================================
        //--------------------------------------------------------------
        //==============================================================
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //Startメソッド=================================================
    //==============================================================
    private void Start()
    {
        // A missing key falls back to 1, so a fresh install counts as a first run until some code
        // saves FlagFirstRun as 0.
        isFirstRun = PlayerPrefs.GetInt("FlagFirstRun", 1) != 0;
        objSyncMessage.SetActive(false);
        canvScreeLock.gameObject.SetActive(false);

        // Loads the starting scene directly; LicenseRequestResult leads to the same call when a
        // license check reports Licensed.
        DoLoadScene();
    }

    /// <summary>
    /// Only the Licensed status continues into DoLoadScene. NotLicensed and any other status each
    /// show a native dialog with their own text, and then the dummy canvas is hidden.
    /// </summary>
    void LicenseRequestResult(AN_LicenseRequestResult result)
    {
        Debug.Log("App License : " + result.ToString());
        Debug.Log("Status: " + result.Status.ToString());
        Debug.Log("Error:" + result.Error.ToString());

        if (result.Status == AN_LicenseStatusCode.Licensed)
        {
            DoLoadScene();
        }
        else
        {
            if(result.Status == AN_LicenseStatusCode.NotLicensed)
            {
                if (IsJP)
                {
                    AndroidMessage.Create("ライセンスエラー", "このアプリを使用するためのライセンスがありません。");
                }
                else
                {
                    AndroidMessage.Create("License Error", "The user is not licensed to use this app.");
                }
            }
            else
            {
                if (IsJP)
                {
                    AndroidMessage.Create("ライセンスエラー", "エラーです。");
                }
                else
                {
                    AndroidMessage.Create("License Error", "Error.");
                }
            }
            HideDummyCanvas();
        }
    }

    private void DoLoadScene()
    {
        // A count of one means only the bootstrap scene is open, which is the normal launch. More
        // scenes mean the app started with extra scenes already loaded.
        if (SceneManager.sceneCount == 1)
        {
            if (isFirstRun)
            {
                Debug.Log("First Run ... Show Initial Page");
                //初回実行：初期導入ページのロード
                SceneManager.LoadScene("InitialScene", LoadSceneMode.Additive);
            }
            else
            {
                StartCoroutine(CheckDBExistAndSyncAndLoadScene());
            }
        }
        else
        {
            Debug.Log("GetActiveScene:" + SceneManager.GetActiveScene().name);
            // Each loaded scene other than the active one is unloaded asynchronously, so
            // sceneCount drops only over the next frames.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.isLoaded && scene != SceneManager.GetActiveScene())
                {
                    Debug.Log("UnloadSceneAsync:" + scene.name);
                    SceneManager.UnloadSceneAsync(scene);
                }
            }
            // StartForDebug polls until those unloads finish before it loads anything.
            StartCoroutine(StartForDebug());
        }
    }

    public void HideDummyCanvas()
    {
        //ダミーCanvasの非表示
        objCanvasDummy.SetActive(false);
    }


    /// <summary>
    /// Dates are yyyymmdd integers, so a plain integer comparison follows calendar order; the
    /// prompt appears only after the saved date has passed and StoreKit reports it is available.
    /// </summary>
    public void CheckAndShowStoreReview()
    {
        int todayYMD = GetNowYYYYMMDD();
        if (SettingData.Instance.storeReviewYMD < todayYMD)
        {
            if (SA.IOSNative.StoreKit.SK_StoreReviewController.IsAvaliable)
            {
                //StoreKitによるReviewの表示：2週間以内には表示されないらしい -> SettingData.Instance.storeReviewYMDの期限でチェック
                SA.IOSNative.StoreKit.SK_StoreReviewController.RequestReview();
                // Saves the date 14 days ahead, so this method skips the prompt until then even if
                // StoreKit would allow it.
                int ymd = GetNow2WeekPlusYYYYMMDD();
                SettingData.Instance.SetAndSaveKeyStoreReview(ymd);
            }
            else
            {
                Debug.Log("IsAvaliable false");
            }
        }
        else
        {
            Debug.Log("SettingData.Instance.storeReviewYMD:" + SettingData.Instance.storeReviewYMD);
        }
    }

    //==============================================================
    //CheckDBExistAndSyncAndLoadSceneメソッド
    //==============================================================
    private IEnumerator CheckDBExistAndSyncAndLoadScene()
    {
        Debug.Log("CheckDBExistAndSyncAndLoadScene()");

        // Waits one frame before touching the database, so the check runs after Start returns.
        yield return null;

        // A missing file and a wrong table count both lead to the same database error screen.
        if (SqliteDatabase.ExistsFileForAndroid(DataManager.DBName))
        {
            if (IsCorrectTableCount())
            {
                LoadMainScene();
            }
            else
            {
                ShowNoDBError(); 
            }
        }
        else
        {
            ShowNoDBError();
        }
    }

    public void ShowNoDBError()
    {
        ShowFatalError(IsJP ? ErrMsgDBJP : ErrMsgDBEn);
    }

    /// <summary>
    /// Shows the error canvas with the given text; it does not stop other work that is already
    /// running.
    /// </summary>
    public void ShowFatalError(string msg)
    {
        objCanvasError.SetActive(true);
        textErrorMessage.text = msg;
    }

    /// <summary>
    /// Opens an external help page for database errors in the system browser.
    /// </summary>
    public void OnClickErrorHelp()
    {
        Application.OpenURL("http://apps.example/myinventory/dberror.html");
    }

    /// <summary>
    /// Creates the tables, starts the additive MainScene load, starts the settings, and then fills
    /// the dictionary caches. LoadScene finishes on the next frame, so the settings and caches are
    /// ready before that scene's scripts start.
    /// </summary>
    private void LoadMainScene()
    {
        Debug.Log("Show List / Input Page");

        //メイン認証ページのロード
        DataManager.Instance.CreateTables();

        SceneManager.LoadScene("MainScene", LoadSceneMode.Additive);

        SettingData.Instance.StartSettingData();

        //カテゴリー・単位テーブルをDictionaryに格納し、高速化を図る
        CacheTablesToDictionary();
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //--------------------------------------------------------------
    //テーブル数が正しいかを判定
    //--------------------------------------------------------------
    public bool IsCorrectTableCount()
    {
        // Counts the tables in sqlite_master whose names match LIKE 'T_%', where "_" matches any
        // single character, and accepts only a count of exactly 15.
        Debug.Log("IsCorrectTableCount");

        if (SqliteDatabase.ExistsFileForAndroid(DataManager.DBName))
        {
            Debug.Log("exists");
            SqliteDatabase db = new SqliteDatabase(DataManager.DBName, false);

            DataTable dt = db.ExecuteQuery("SELECT count(*) AS cnt FROM sqlite_master WHERE type='table' AND tbl_name LIKE 'T_%';", null);

            foreach (DataRow row in dt.Rows)
            {
                // The count must come back boxed as an int for this cast. The method returns after
                // the first row, and the aggregate query yields just one row.
                int count = (int)row["cnt"];
                Debug.Log("cnt:" + count);
                if (count == 15) return true;
                else return false;
            }
        }
        // Reached when the file does not exist or the query returns no rows, and both count as a
        // wrong database.
        return false;
    }

    //==============================================================
    //CoroutineStartForDebugメソッド
    //==============================================================
    private IEnumerator StartForDebug()
    {
        yield return null;

        // Waits frame by frame until the asynchronous unloads started in DoLoadScene leave a
        // single scene.
        while (1 < SceneManager.sceneCount)
        {
            Debug.Log(".");
            yield return null;
        }

        // Repeats the first-run versus main-scene choice, but loads the main scene here without
        // the table-count check that CheckDBExistAndSyncAndLoadScene runs.
        if (SceneManager.sceneCount == 1)
        {
            if (isFirstRun)
            {
                //初回実行：初期導入ページのロード
                SceneManager.LoadScene("InitialScene", LoadSceneMode.Additive);
            }
            else
            {
                //メイン認証ページのロード
                DataManager.Instance.CreateTables();

                SceneManager.LoadScene("MainScene", LoadSceneMode.Additive);
                SettingData.Instance.StartSettingData();

                //カテゴリー・単位テーブルをDictionaryに格納し、高速化を図る
                CacheTablesToDictionary();
            }
        }
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //カテゴリー・単位・ローカルテーブルをDictionaryに格納するメソッド＝＝＝
    //==============================================================
    public void CacheTablesToDictionary()
    {
        // Fills DataManager's icon file name and localized string lookups;
        // GetSaveLocationString(bool) reads from the latter.
        DataManager.Instance.SetOrgIconFileNameDictionary();
        DataManager.Instance.SetLocalStringDictionary();
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================


    //==============================================================
    //ネイティブから該当情報を取得
    //==============================================================
    private void CallbackNativeSystemCheck(string text)
    {
        // The native text packs its fields by position: the first character is "1" for iPad, the
        // second is a one-digit screen scale, and the rest is the app version. For example, "13"
        // followed by a version gives IsIPad true and ScreenScale 3.
        Debug.Log("CallbackNativeSystemCheck Length:(" + text.Length + ") text:" + text);

        //0文字列の時は、該当無し
        if (3 <= text.Length)
        {
            // Text shorter than three characters changes nothing and leaves IsNativeCheckOK false;
            // a non-digit second character makes int.Parse throw.
            IsIPad = (text.Substring(0, 1) == "1");
            ScreenScale = int.Parse(text.Substring(1, 1));
            AppVersion = text.Substring(2);

            Debug.Log(" isIPad:" + IsIPad.ToString() +
               " screenScale:" + ScreenScale.ToString() +
               " appVersion:" + AppVersion);
            IsNativeCheckOK = true;

            if (IsIPad)
            {
                //IPadのキーボードの変換文字等をWebViewの上に表示させないための処理
                inputDummy.ActivateInputField();
                inputDummy.DeactivateInputField();
            }
        }
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //MoveSceneメソッド：Sceneの移動
    //==============================================================
    public void MoveScene(string newSceneName, string oldSceneName, CanvasGroup fadeOutCanvGp)
    {
        // Unloading and loading happen only in the fade's completion callback, so the old scene
        // stays visible but cannot take input during the 0.4 s fade.
        FadeOutCanvasGp(fadeOutCanvGp, () =>
        {
            SceneManager.UnloadSceneAsync(oldSceneName);

            SceneManager.LoadScene(newSceneName, LoadSceneMode.Additive);
        });
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //CanvasGroupをフェードさせるメソッド
    //==============================================================
    public void FadeOutCanvasGp(CanvasGroup canvGp, System.Action callbackOnComplete)
    {
        // Input is cut off before the fade starts, and nothing in this method turns it back on.
        canvGp.blocksRaycasts = false;
        canvGp.interactable = false;

        LeanTween.alphaCanvas(canvGp, 0f, 0.4f)
            .setOnComplete(callbackOnComplete);
    }
    public void FadeInCanvasGp(CanvasGroup canvGp, System.Action callbackOnComplete = null)
    {
        // Starts fully transparent, waits 0.1 s, and fades in over 0.4 s; input is enabled only
        // when the tween completes, just before the optional callback runs.
        canvGp.alpha = 0f;
        canvGp.blocksRaycasts = false;
        canvGp.interactable = false;

        LeanTween.alphaCanvas(canvGp, 1f, 0.4f)
            .setDelay(0.1f)
            .setOnComplete(() => {
                canvGp.blocksRaycasts = true;
                canvGp.interactable = true;
                callbackOnComplete?.Invoke();
            });
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //LoadSceneAdditive/UnloadSceneAdditived:Additiveで詳細ボードをロード
    //各メソッドは、再構築する。同時起動を考慮していない or 今のままではSceneManager.GetActiveScene()のSceneを持ってかれる
    //==============================================================
    public void LoadSceneAdditive(string sceneName, System.Action<GameObject> callbackLoaded)
    {
        callbackLoadSceneAdditive = callbackLoaded;
        // The handler catches the next sceneLoaded event from any source and removes itself there,
        // so each call here covers exactly one load.
        SceneManager.sceneLoaded += OnLoadSceneAdditiveCallback; //コールバックを登録
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }

    private void OnLoadSceneAdditiveCallback(Scene scene, LoadSceneMode sceneMode)
    {
        SceneManager.sceneLoaded -= OnLoadSceneAdditiveCallback; //コールバックを解除

        var goArray = scene.GetRootGameObjects();
        GameObject go = null;
        // A scene with no root objects passes null to the callback, so callers must handle null.
        if (0 < goArray.Length)
        {
            go = goArray[0];
        }
        callbackLoadSceneAdditive(go);
    }

    public void UnloadSceneAdditived(string sceneName)
    {
        SceneManager.UnloadSceneAsync(sceneName);
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //ShowCommonActionDialogメソッド：CommonActionPanelを表示
    //==============================================================
    public void ShowCommonActionDialog(string msg, string yesBtnText, System.Action callback, 
        System.Action callbackCancel = null)
    {
        // Forwards to the panel controller; callbackCancel stays null when the caller gives no
        // cancel action.
        commonActionPanelCtrl.ShowDialog(msg, yesBtnText, callback, callbackCancel);
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //BoldFontメソッド
    //==============================================================
    public Font BoldFont()
    {
        return boldFont;
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //NormalFontメソッド
    //==============================================================
    public Font NormalFont()
    {
        return normalFont;
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //現在時刻を取得
    //==============================================================
    public void GetNowYYYYMMDDtimeHHMM(out int yyyymmdd, out int hhmm)
    {
        DateTime date = DateTime.Now;

        // Uses local time. A time of 9:05 gives hhmm 905, and a single integer sorts dates in
        // calendar order.
        yyyymmdd = date.Year * 10000 + date.Month * 100 + date.Day;
        hhmm = date.Hour * 100 + date.Minute;

    }
    public int GetNowYYYYMMDD()
    {
        DateTime date = DateTime.Now;
        return date.Year * 10000 + date.Month * 100 + date.Day;
    }
    public int GetNow2WeekPlusYYYYMMDD()
    {
        // AddDays takes care of month and year rollover before the date is packed into an integer.
        DateTime date = DateTime.Now.AddDays(14);
        return date.Year * 10000 + date.Month * 100 + date.Day;
    }
    public void GetNowYYYYMMDDtimeHHMMSS(out int yyyymmdd, out int hhmmss)
    {
        DateTime date = DateTime.Now;

        yyyymmdd = date.Year * 10000 + date.Month * 100 + date.Day;
        // A time of 14:03:07 packs to 140307.
        hhmmss = date.Hour * 10000 + date.Minute * 100 + date.Second;
    }

    //==============================================================
    //--------------------------------------------------------------
    //==============================================================
    public string GetSaveLocationString()
    {
        // Returns the document path reported by SqliteDatabase; the overload below returns a
        // localized label instead.
        return SqliteDatabase.GetDocPathForAndroid();
    }
    public string GetSaveLocationString(bool isCloud)
    {
        // Looks up the "iCloud" or "Device" key in DataManager's cached local strings, so
        // CacheTablesToDictionary must have run first.
        return (isCloud) ? DataManager.Instance.GetLocalString("iCloud") : DataManager.Instance.GetLocalString("Device");
    }

    //==============================================================
    //--------------------------------------------------------------
    //==============================================================
    public void Share(string sMsg, Texture2D tex = null)
    {
        // Without a texture the message goes in the second argument with an empty first one; with
        // a texture it goes first.
        if (tex == null)
        {
            UM_ShareUtility.ShareMedia(string.Empty, sMsg);
        }
        else
        {
            UM_ShareUtility.ShareMedia(sMsg, tex);
        }
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //WaitForSyncDBFileメソッド
    //==============================================================
    public IEnumerator WaitForSyncDBFile(System.Action callbackCompleted, string[] filenames = null)
    {
        if (filenames == null)
        {
            filenames = new string[] { DataManager.DBName };
        }

        // The callback runs at once, before the single yield, so it fires on the coroutine's first
        // step.
        callbackCompleted?.Invoke();
        yield return null;
    }

    private bool IsFileDownloadedAll(string[] filenames)
    {
        return true;
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    //==============================================================
    //スクリーンロックをかける
    //==============================================================
    public void ShowScreenLock()
    {
        // A stored iScreenLock of 0 means the lock is turned off.
        if (SettingData.Instance.iScreenLock == 0)
        {
            return;
        }

        canvScreeLock.gameObject.SetActive(true);
        // Starts transparent with a cleared code, then fades in over 0.05 s.
        canvScreeLock.alpha = 0;
        ClearPassCode();
        LeanTween.alphaCanvas(canvScreeLock, 1f, 0.05f);
    }
    private void ClearPassCode()
    {
        // Resets the buffer, the busy flag, every digit indicator and the error notice.
        isCheckingPassCode = false;
        sbPassCode.Length = 0;
        foreach(var go in objCodeDisplay)
        {
            go.SetActive(false);
        }
        objErrorPassCode.SetActive(false);
    }
    public void OnClickNumberOnScreenLock(int n)
    {
        if(isCheckingPassCode)
        {
            return;
        }
        // Digits after the fourth are ignored until the code is checked or cleared.
        if(4 <= sbPassCode.Length)
        {
            return;
        }
        objErrorPassCode.SetActive(false);
        sbPassCode.Append(n.ToString());
        // Turns on indicators 0 through length−1, so after the third digit the first three show.
        for (int i = 0; i < sbPassCode.Length; i++)
        {
            objCodeDisplay[i].SetActive(true);
        }

        if(sbPassCode.Length == 4)
        {
            // The busy flag blocks further digits and deletes during the 0.1 s delay before the
            // code is compared.
            isCheckingPassCode = true;
            LeanTween.delayedCall(0.1f, () =>
            {
                isCheckingPassCode = false;

                int enteredCode = 0;
                // Leading zeros are lost in parsing, so "0123" compares as 123 against the stored
                // integer passCode; if parsing fails, the value stays 0.
                int.TryParse(sbPassCode.ToString(), out enteredCode);
                if(enteredCode == SettingData.Instance.passCode)
                {
                    // On a match the lock fades out over 0.5 s and is deactivated when the fade
                    // completes.
                    LeanTween.alphaCanvas(canvScreeLock, 0, 0.5f)
                        .setOnComplete(() => {
                            canvScreeLock.gameObject.SetActive(false);
                        });
                }
                else
                {
                    // On a mismatch all digits and indicators are cleared, and then the error
                    // notice is shown.
                    ClearPassCode();
                    objErrorPassCode.SetActive(true);
                }
            });
        }
    }
    public void OnClickDelOnScreenLock()
    {
        if (isCheckingPassCode)
        {
            return;
        }
        if (sbPassCode.Length < 1)
        {
            return;
        }
        // After the last digit is removed, the new length is the index of the indicator to hide;
        // for example, 3 digits become 2 and objCodeDisplay[2] is turned off.
        sbPassCode.Remove(sbPassCode.Length - 1, 1);
        objCodeDisplay[sbPassCode.Length].SetActive(false);
    }
}
