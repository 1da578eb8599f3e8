/*
 * At Awake, shrinks this RectTransform's height by 20 times heightRatio. That ratio is 1 unless
 * the screen height exceeds 19/9 of its width, in which case it is the nearest CanvasScaler's
 * reference height over screen height.
 */
using UnityEngine;
using UnityEngine.UI;

// セーフエリアに収まるようにUIサイズ調整(ヘッダー)
public class SafeAreaUIHeader : MonoBehaviour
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
        Vector2 sd = rectTr.sizeDelta;
        // A ratio of 0.548 takes about 11 off sizeDelta.y, and an ordinary screen takes 20; only
        // the height changes.
        sd.y -= 20f * heightRatio;
        rectTr.sizeDelta = sd;
    }
}
