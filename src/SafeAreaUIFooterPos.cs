/*
 * At Awake, when the screen height exceeds 19/9 of its width, derives heightRatio from the nearest
 * CanvasScaler and scales the 132 bottom margin by it.
 */
using UnityEngine;
using UnityEngine.UI;

//　Footerの高さが60ptで規定されているので、Safeareaではみ出るのを位置で調整するよーに(下部固定型同じよーな機能になってしまった)
public class SafeAreaUIFooterPos: MonoBehaviour
{
    private void Awake()
    {
        float heightRatio = 1f;
        // SafeAreaをなぞってパディングを求める必要はない、AndroidでもよくIphoneXっぽい比率を利用して余白を設ける
        bool isWideDisplay = (float)Screen.width / (float)Screen.height < 1.0f / ((float)19 / 9);
        if (isWideDisplay)
        {
            Transform trans = transform;
            while (trans != null)
            {
                if (trans.GetComponent<CanvasScaler>() != null) break;
                trans = trans.parent;
            }
            CanvasScaler cs = trans.GetComponent<CanvasScaler>();
            float b = 132;  //下部余白
            // For a reference height of 1334 on a 2436-pixel screen the ratio is about 0.548, so
            // 132 becomes about 72.3.
            heightRatio = cs.referenceResolution.y / Screen.height;
            b *= heightRatio;
        }
    }
}
