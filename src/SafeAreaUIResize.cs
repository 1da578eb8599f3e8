/*
 * At Awake, when the screen height exceeds 19/9 of its width, scales both the 30 top margin and
 * the 132 bottom margin by the nearest CanvasScaler's reference height over screen height.
 */
using UnityEngine;
using UnityEngine.UI;

// セーフエリアに収まるようにUIサイズ調整(header footer)
public class SafeAreaUIResize : MonoBehaviour
{
    private void Awake()
    {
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
            float b = 132;  //下部余白
            // A reference height of 1334 on a 2436-pixel screen turns 30 into about 16.4 and 132
            // into about 72.3.
            y = y * cs.referenceResolution.y / Screen.height;
            b = b * cs.referenceResolution.y / Screen.height;

        }
    }
}
