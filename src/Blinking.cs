/*
 * Makes the attached CanvasGroup's alpha pulse between fromAlpha and toAlpha in an endless
 * ping-pong tween, starting it again on each enable and cancelling it on disable.
 */
using UnityEngine;

public class Blinking : MonoBehaviour
{
    //==============================================================
    //インスペクターから設定するパラメータ
    //==============================================================
    public float fromAlpha = 1;
    public float toAlpha;
    /// <summary>
    /// Seconds for one leg of the pulse, from fromAlpha to toAlpha.
    /// </summary>
    public float during = 1;
    //==============================================================
    //--------------------------------------------------------------
    //--------------------------------------------------------------

    //--------------------------------------------------------------
    private CanvasGroup canv;

    /// <summary>
    /// LeanTween id of the running pulse; 0 means no tween is tracked.
    /// </summary>
    private int animeID;
    //--------------------------------------------------------------
    //--------------------------------------------------------------


    //==============================================================
    //Startメソッド=================================================
    //==============================================================
    private void Start()
    {
        // Unity calls OnEnable before Start, while canv is still null, so Start calls it again
        // here to begin the pulse. Without a CanvasGroup the component removes itself.
        canv = GetComponent<CanvasGroup>();
        if (canv == null)
        {
            Destroy(this);
        }
        OnEnable();
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================

    private void OnDisable()
    {
        CancelAnimation();
    }

    void OnEnable()
    {
        // Cancelling first stops repeated enables from stacking several tweens on the same alpha.
        CancelAnimation();

        if (canv == null) return;

        canv.alpha = fromAlpha;
        animeID = LeanTween.alphaCanvas(canv, toAlpha, during)
            .setLoopPingPong()
            .id;
    }

    private void CancelAnimation()
    {
        if (0 < animeID)
        {
            LeanTween.cancel(animeID);
            animeID = 0;
        }
    }
}
