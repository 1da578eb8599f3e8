/*
 * At Awake, lowers the LayoutGroup's top padding by 20 times heightRatio when that padding is
 * positive, then removes the component in Start so the change is applied only once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// セーフエリア情報を用いて、LayoutGroupにパディングを加える
/// </summary>
public class SafeAreaLayoutGroup : MonoBehaviour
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
            // The ratio maps screen pixels to canvas reference units; a reference height of 1334
            // on a 2436-pixel screen gives about 0.548, and off this branch the ratio stays 1.
            heightRatio = cs.referenceResolution.y / Screen.height;
            y *= heightRatio;
            float b = 132;  //下部余白
            b = b * cs.referenceResolution.y / Screen.height;
        }

        LayoutGroup layoutGroup = GetComponent<LayoutGroup>();
        RectOffset padding = layoutGroup.padding;

        // ヘッダ上に食い込むように要素を敷く時と、ヘッダ下に食い込むように要素を敷くときの調整
        if (0 < padding.top)
        {
            // With that ratio the padding drops by RoundToInt(10.96), which is 11; with a ratio of
            // 1 it drops by 20.
            padding.top -= Mathf.RoundToInt(20f * heightRatio);
        }
        layoutGroup.padding = padding;
    }

    // Start is called before the first frame update
    void Start()
    {
        Destroy(this);
    }
}
