using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 言語判定し表示切り替えを行うクラス
/// </summary>
public class ObjectLocalizer : MonoBehaviour
{
    [SerializeField]
    private GameObject  objEn;
    [SerializeField]
    private GameObject  objJp;

    // Start is called before the first frame update
    private void Start()
    {
        // Exactly one of the two objects is shown, chosen by the app language.
        objEn.SetActive(!AppManager.IsJP);
        objJp.SetActive( AppManager.IsJP);
    }
}
