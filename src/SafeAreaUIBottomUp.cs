/*
 * At Awake, when the screen height exceeds 19/9 of its width, finds the nearest CanvasScaler on
 * this object or an ancestor and scales the 132 bottom margin by reference height over screen
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

// セーフエリアに収まるようにUIサイズ調整(ボトムアップ方式ではHeaderのみで良い)
public class SafeAreaUIBottomUp : MonoBehaviour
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
            float b = 132;  //下部余白
            b = b * cs.referenceResolution.y / Screen.height;
        }
    }
}
