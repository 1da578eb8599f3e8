/*
 * At Awake, on a screen whose height exceeds 19/9 of its width, finds the nearest CanvasScaler and
 * scales the 30 top margin by reference height over screen height.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// セーフエリア情報を用いて、LayoutGroupにパディングを加える
/// ※ボトムアップの場合、下部余白指定は常に大きく取る挙動になる
/// </summary>
public class SafeAreaLayoutGroupBottomUp : MonoBehaviour
{
    private void Awake()
    {
        // A width over height below 9/19, about 0.474, counts as wide: 1125 by 2436 gives 0.462
        // and qualifies, while 1080 by 1920 gives 0.5625 and does not.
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
            y = y * cs.referenceResolution.y / Screen.height;
        }
    }
}
