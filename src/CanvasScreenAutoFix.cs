using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes the CanvasScaler match screen width on screens narrower than 9:16, such as 1080×2340 where
/// 0.46 is below 0.5625, and match height on all others.
/// </summary>
public class CanvasScreenAutoFix : MonoBehaviour
{
    //==============================================================
    //Awakeメソッド=================================================
    //==============================================================
    private void Awake()
    {
        if ((1f * Screen.width / Screen.height) < (9f/16)) //9:16より縦に長い
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        }
        else
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }
    }
    //==============================================================
    //--------------------------------------------------------------
    //==============================================================
}
