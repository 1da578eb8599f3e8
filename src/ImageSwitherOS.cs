using UnityEngine;
using UnityEngine.UI;

// OSが合致したら指定の画像に入れ替え：スプライトならMdl2のアイコンフォント、レクトが違うならリソース共通でOSで切り分ける方式に　汎用型ImageSwticherは作らなくていいか･･
[RequireComponent(typeof(Image))]
public class ImageSwitherOS : MonoBehaviour
{
    [SerializeField]
    Sprite spriteForIOS;
    [SerializeField]
    Sprite spriteForAndroid;

    // Start is called before the first frame update
    void Start()
    {
        var img = GetComponent<Image>();
#if UNITY_IPHONE || UNITY_IOS
        img.sprite = spriteForIOS;
#else
        img.sprite = spriteForAndroid;
#endif
    }
}
