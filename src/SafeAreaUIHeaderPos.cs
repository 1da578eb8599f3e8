/*
 * At Awake, moves this RectTransform up by 20 times heightRatio. That ratio is 1 unless the screen
 * height exceeds 19/9 of its width, in which case it is the nearest CanvasScaler's reference
 * height over screen height.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Headerの高さが75ptで規定されているので、Safeareaではみ出るのを位置で調整するよーに
/// </summary>
public class SafeAreaUIHeaderPos : MonoBehaviour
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
            float y = 30; //上部余白
            heightRatio = cs.referenceResolution.y / Screen.height;
            y *= heightRatio;
        }

        RectTransform rectTr = GetComponent<RectTransform>();
        Vector2 aP = rectTr.anchoredPosition;
        // A ratio of 0.548 raises anchoredPosition.y by about 11, and a ratio of 1 raises it by
        // 20, added to the position already set.
        aP.y += 20f * heightRatio;
        rectTr.anchoredPosition = aP;
    }

}
