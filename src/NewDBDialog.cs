using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.IO;

public class NewDBDialog : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvGpMain;     //!< main content

    [SerializeField]
    private CanvasGroup canvGpConfirmCloudDataUse;  //!< if iCloud is available

    [SerializeField]
    private CanvasGroup canvGpConfirmSaveLocation;  //!< confirm Save into iCloud

    [SerializeField]
    private CanvasGroup canvGpInProgress;    //!< progress view

    [SerializeField]
    private GameObject objBtnBack;  //!< Back button object

    [SerializeField]
    private GameObject objTextMigration;    //!< text for Migration

    [SerializeField]
    private GameObject objTextLocal;    //!< text for local DB

    [SerializeField]
    private GameObject objTextNew;    //!< text for first install in iCloud available

    [SerializeField]
    private SegmentController segSaveLocation;  //!< segmentr for Save new DB location

    [SerializeField]
    private GameObject textiCloudOff;   //!< text iCloud off

    [SerializeField]
    private Button btnSaveiCloud;   //!< Button of save iCloud

    [SerializeField]
    private GameObject objDialogBase;   //!< dialog base for not use

    [SerializeField]
    private Slider sliderProgress;     //!< progress slider

    private bool isStarted = false;     //!< flag finish Start()

    private int maxStep;            //!< max migration step
    private int currentStep;        //!< current migration step

    private bool isOldDBIniCloud;   //!< old DB was in iCloud
    private bool isRunMigration;    //!< old DB was migrated

    // Start is called before the first frame update
    void Start()
    {
        // The main canvas fades in while the setup coroutine begins; the in-progress view and
        // dialog base start hidden.
        AppManager.Instance.FadeInCanvasGp(this.canvGpMain);
        this.canvGpInProgress.gameObject.SetActive(false);
        this.objDialogBase.SetActive(false);

        // for Android
        StartCoroutine(this.StartForAndroid());
    }

    private IEnumerator StartForAndroid()
    {
        // Waits one frame so the first frame renders before table creation blocks the main thread.
        yield return null;
        // create tables in local DB
        DataManager.Instance.CreateTables();

        // end migration
        this.EndMigration();

        // hide dummy cnavs
        AppManager.Instance.HideDummyCanvas();
    }

    //
    //! when applicaiton on focus
    //
    void OnApplicationFocus(bool hasFocus)
    {
        return;
    }

    /// <summary>
    /// Set use iCloud settings
    /// </summary>
    /// <param name="isOn">true = use iCloud</param>
    private void SetiCloudUse(bool isOn)
    {
        return;
    }


    //
    //! Click use iCloud button
    //
    public void OnClickUseiCloudDatabase()
    {
        return;
    }

    /// <summary>
    /// when complete cloud sync for start migration
    /// </summary>
    private void OnCompleteSyncDB()
    {
        // Icon file names are taken from the freshly synced DB, so that DB must already be in
        // place.
        List<string> iconFileNames = DataManager.Instance.SelectOrgIconFilenameList();
        StartCoroutine(AppManager.Instance.WaitForSyncDBFile(this.OnCompleteSyncImages, iconFileNames.ToArray()));
    }

    /// <summary>
    /// when complete cloud sync images
    /// </summary>
    private void OnCompleteSyncImages()
    {
        this.EndMigration();
    }

    //
    //! Click don't use iCloud button
    //
    public void OnClickDontUseiCloudDatabase()
    {
        // turn off iCloud;
        this.SetiCloudUse(false);

        // Text is set before the next view fades in, so the view never shows stale wording.
        this.SetMessageText();

        // next view
        this.canvGpConfirmSaveLocation.alpha = 0.0f;
        // Raycasts stay off until the fade-in finishes, which stops a double tap during the
        // transition.
        this.canvGpConfirmSaveLocation.blocksRaycasts = false;
        this.canvGpConfirmSaveLocation.gameObject.SetActive(true);

        // hide iCloud available view
        LeanTween.alphaCanvas(this.canvGpConfirmCloudDataUse, 0.0f, 0.2f).setOnComplete(() =>
        {
            this.canvGpConfirmCloudDataUse.gameObject.SetActive(false);

            // show confirm save to local view;
            LeanTween.alphaCanvas(canvGpConfirmSaveLocation, 1.0f, 0.2f).setOnComplete(() =>
            {
                // enable button;
                canvGpConfirmSaveLocation.blocksRaycasts = true;
            });
        });
    }

    private void SetMessageText()
    {
        return;
    }


    //
    //! Click back button
    //
    public void OnClickBack()
    {
        // next view
        this.canvGpConfirmCloudDataUse.alpha = 0.0f;
        // Mirror of OnClickDontUseiCloudDatabase, run in the other direction.
        this.canvGpConfirmCloudDataUse.blocksRaycasts = false;
        this.canvGpConfirmCloudDataUse.gameObject.SetActive(true);

        // hide back view
        LeanTween.alphaCanvas(canvGpConfirmSaveLocation, 0.0f, 0.2f).setOnComplete(() =>
        {
            this.canvGpConfirmSaveLocation.gameObject.SetActive(false);

            // show confirm save to local view;
            LeanTween.alphaCanvas(canvGpConfirmCloudDataUse, 1.0f, 0.2f).setOnComplete(() =>
            {
                // enable button;
                canvGpConfirmCloudDataUse.blocksRaycasts = true;
            });
        });
    }

    //
    //! Click help button
    //
    public void OnClickHelp()
    {
        // open migration guide
        Application.OpenURL("http://support.example/myinventory/datamigrationguide.html");
    }

    //
    //! Click start button
    //
    public void OnClickStart()
    {
        // Segment index 0 means save to iCloud; any other index means local.
        bool isSaveICloudSelected = this.segSaveLocation.selectedIndex == 0;

        this.canvGpInProgress.alpha = 0.0f;
        this.canvGpInProgress.blocksRaycasts = false;
        // The progress view is activated at zero alpha here, even on the early-exit path below.
        this.canvGpInProgress.gameObject.SetActive(true);

        // go to start migration form local DB to iCloud
        if (this.objTextLocal.activeSelf && !isSaveICloudSelected)
        {
            // Local DB kept local needs no migration, so the flow skips the fades and ends at
            // once.
            this.SetiCloudUse(isSaveICloudSelected);
            this.EndMigration();
            return;
        }

        // next view
        LeanTween.alphaCanvas(this.canvGpConfirmSaveLocation, 0.0f, 0.2f).setOnComplete(() =>
        {
            this.canvGpConfirmSaveLocation.gameObject.SetActive(false);

            // head to start migration
            LeanTween.alphaCanvas(canvGpInProgress, 1.0f, 0.2f).setOnComplete(() =>
            {
                // do migration
                this.sliderProgress.value = 0.0f;
                this.canvGpMain.blocksRaycasts = false;

                // isOldDBIniCloud is never assigned in this class, so this branch depends on its
                // default value.
                if (isOldDBIniCloud)
                {
                    // sync old DB then migration
                    this.SetiCloudUse(isSaveICloudSelected);
                    StartCoroutine(AppManager.Instance.WaitForSyncDBFile(this.OnCompleteSyncOldDBMigration, new string[] { DataManager.OldDBName }));
                }
                else if (this.objTextLocal.activeSelf) {
                    // Local DB with iCloud selected starts an upload; choosing local here was
                    // already handled by the early return above.
                    if (isSaveICloudSelected) {
                        this.LocalToiCloud();
                    }
                }
                else if (this.objTextMigration.activeSelf)
                {
                    // migration
                    this.SetiCloudUse(isSaveICloudSelected);

                    if (isSaveICloudSelected)
                    {
                        // sync then migration
                        StartCoroutine(AppManager.Instance.WaitForSyncDBFile(this.OnCompleteSyncForStartMigration));
                    }
                    else
                    {
                        // go to migration
                        StartCoroutine(this.CreateTablesAndDataMigration());
                    }
                }
                else
                {
                    // go to first install
                    this.SetiCloudUse(isSaveICloudSelected);

                    if (isSaveICloudSelected)
                    {
                        // sync then migration
                        StartCoroutine(AppManager.Instance.WaitForSyncDBFile(this.OnCompleteSyncForStartMigration));
                    }
                    else
                    {
                        // go to migration
                        StartCoroutine(this.CreateTablesAndDataMigration());
                    }

                }
            });
        });
    }

    /// <summary>
    /// The sync waits for the own icons and the database file.
    /// </summary>
    private void LocalToiCloud() {
        List<string> syncFileNames = DataManager.Instance.SelectOrgIconFilenameList();
        syncFileNames.Add(DataManager.DBName);
        this.SetiCloudUse(true);
        StartCoroutine(AppManager.Instance.WaitForSyncDBFile(this.OnCompleteSyncForLocalToiCloud, syncFileNames.ToArray()));
    }

    private void OnCompleteSyncForLocalToiCloud() {
    }

    /// <summary>
    /// when complete cloud sync for start migration
    /// </summary>
    private void OnCompleteSyncForStartMigration()
    {
        // for first install
        SqliteDatabase.InitializeDBFile(DataManager.DBName);

        StartCoroutine(this.CreateTablesAndDataMigration());
    }

    /// <summary>
    /// On Complete Sync for old DB Migration
    /// </summary>
    private void OnCompleteSyncOldDBMigration()
    {
        DataManager.Instance.isOldDBInICloud = true;
        SqliteDatabase.InitializeDBFile(DataManager.DBName);
        StartCoroutine(this.CreateTablesAndDataMigration());
    }

    /// <summary>
    /// Create tables and migration for local DB
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateTablesAndDataMigration()
    {
        yield return null;

        // Two fixed steps for table creation and the end; the rest are either migrated rows or a
        // fixed padding of 9.
        this.maxStep = 2;
        this.currentStep = 0;

        // check old DB
        string oldDBpath = Path.Combine(Application.persistentDataPath, DataManager.OldDBName);
        // The same check is repeated after table creation, so file state must not change between
        // them.
        if (File.Exists(oldDBpath) || this.isOldDBIniCloud)
        {
            // if old data exists
            this.maxStep += DataManager.Instance.CountTotalRowsMigrationTable();
        }
        else
        {
            // if data migration not exists
            this.maxStep += 9;
        }

        // create tables fist then migration data
        DataManager.Instance.CreateTables();
        this.CountUpProgress();

        // Yields one frame so the slider redraw after table creation is visible.
        yield return null;

        // check old DB
        if (File.Exists(oldDBpath) || this.isOldDBIniCloud)
        {
            // migrate data
            this.isRunMigration = true;
            // The migration coroutine reports progress and calls EndMigration itself, so nothing
            // follows it here.
            StartCoroutine(DataManager.Instance.MigrateTblItems(this.CountUpProgress, this.EndMigration));
        }
        else
        {
            // end migration
            while(this.currentStep <= this.maxStep)
            {
                this.CountUpProgress();
                yield return null;
            }

            this.EndMigration();
        }
    }

    private void CountUpProgress(int plus = 1)
    {
        this.currentStep += plus;

        // maxStep must not be zero; it is set to at least 2 before the first call.
        this.sliderProgress.value = this.currentStep / (float)maxStep;
    }

    /// <summary>
    /// End migration
    /// </summary>
    private void EndMigration()
    {
        Debug.Log("EndMigration is called : step:" + currentStep + " / " + maxStep);

        // set migration completed, so if the app started again not migration
        SettingData.Instance.StartSettingData();
        // Saved as 1 only when the migration branch ran; otherwise 0.
        SettingData.Instance.SetAndSaveKeyMigrated(this.isRunMigration ? 1 : 0);

        // create tables
        DataManager.Instance.CreateTables();

        // The cache is built after the tables exist and before the scene changes.
        AppManager.Instance.CacheTablesToDictionary();

        // move scene
        AppManager.Instance.MoveScene("MainScene", "InitialScene", canvGpMain);
    }

}
