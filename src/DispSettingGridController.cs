/*
 * Slides in a panel from the right with one check row per display setting; each row shows the
 * current value and saves changes through its setter. Start parks the panel off screen and builds
 * the rows, and Show rebuilds them before sliding in. The back button hides it, runs the start and
 * end callbacks around the slide-out, then deactivates the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DispSettingGridController : MonoBehaviour {

#pragma warning disable 649
    [SerializeField] Transform     tfContent;
    [SerializeField] Canvas        canvDispSettingGrid;
    [SerializeField] RectTransform rectBase;
    [SerializeField] GameObject    prefabCheckItemRow;
    [SerializeField] Image         imageBG;
#pragma warning restore 649

    bool        isShown = false;
    Action      callActionStartHide;
    Action      callActionEndHide;
    private bool isStarted;

    // Start is called before the first frame update
    void Start() {
        isStarted = true;

        SetBaseRight();
        SetContent();
    }

    void SetBaseRight() {
        isShown = false;
        // x equal to the panel's own width puts it just past the right edge.
        rectBase.anchoredPosition = new Vector2( rectBase.rect.width, 0.0f );
    }

    public void Show( Action callbackShown, Action callbackStartHide, Action callbackEndHide ) {
        // While hidden, isShown stays false until the slide-in completes.
        if( isShown ) return;

        SetContent();

        // Taps are blocked until the slide-in completes; the background image is turned off only
        // then.
        canvDispSettingGrid.GetComponent<GraphicRaycaster>().enabled = false;
        this.callActionStartHide = callbackStartHide;
        this.callActionEndHide = callbackEndHide;
        LeanTween.moveX( rectBase, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE ).setEaseOutQuad().setOnComplete( ()=>{
            isShown = true;
            imageBG.enabled = false;
            canvDispSettingGrid.GetComponent<GraphicRaycaster>().enabled = true;
            if( callbackShown != null ) callbackShown();
        });
    }

    void Hide() {
        if( !isShown ) return;

        imageBG.enabled = true;
        canvDispSettingGrid.GetComponent<GraphicRaycaster>().enabled = false;
        if( this.callActionStartHide != null ) this.callActionStartHide();
        // The slide-out uses AppManager's timing and delay rather than the page time used for
        // sliding in.
        LeanTween.moveX( rectBase, rectBase.rect.width, AppManager.animeTime ).setDelay( AppManager.animeDelay ).setOnComplete( ()=>{
            isShown = false;
            this.canvDispSettingGrid.enabled = false;
            this.gameObject.SetActive( false );
            if( this.callActionEndHide != null ) this.callActionEndHide();
        });
    }

    void SetContent() {
        // Before Start the rows are left alone; Start builds them once it runs.
        if( !this.isStarted ) return;

        foreach( Transform tf in tfContent ) {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // over them is fine, and the old rows linger until then.
            GameObject.Destroy( tf.gameObject );
        }
        SettingData settings = SettingData.Instance;
        // The values, the setters and DF_DISP_SETTING_GRID_TEXTS are matched by index, so their
        // orders must agree, and the loop reads as many entries as there are texts.
        bool[] valueList = new bool[] {
            settings.isDispGroupName,  settings.isDispNumOfItem,       settings.isDispNumOfWnAl,
            settings.isDispDateOfWA,   settings.isDispItemName,        settings.isDispDateCapt,
            settings.isDispLimitDate,  settings.isDispNumOfCur,        settings.isDispNumerative
        };
        Action<bool>[] callbackList = new Action<bool>[] {
            settings.SetAndSaveKeyDispGroupName, settings.SetAndSaveKeyDispNumOfItem, settings.SetAndSaveKeyDispNumOfWnAl,
            settings.SetAndSaveKeyDispDateOfWA,  settings.SetAndSaveKeyDispItemName,  settings.SetAndSaveKeyDispDateCapt,
            settings.SetAndSaveKeyDispLimitDate, settings.SetAndSaveKeyDispNumOfCur,  settings.SetAndSaveKeyDispNumerative
        };
        for( int i=0; i<GlobalDefine.DF_DISP_SETTING_GRID_TEXTS.Length; ++i ) {
            GameObject obj = GameObject.Instantiate( prefabCheckItemRow, tfContent );
            CheckItemRow cont = obj.GetComponent<CheckItemRow>();
            cont.SetValues( valueList[i], DataManager.Instance.GetLocalString( GlobalDefine.DF_DISP_SETTING_GRID_TEXTS[i] ), callbackList[i] );
        }
    }

    public void OnClickBack() {
        Debug.Log("OnClickBack");
        Hide();
    }
}
