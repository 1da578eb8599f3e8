/*
 * Wraps a child InputField with a child Button so that a tap on the button focuses the field,
 * optionally keeping the field hidden except while editing. Start finds both children and applies
 * any SetEnable call made before it. ActivateInputField shows the field if it is hidden, focuses
 * it and raises OnFocus, and OnEndEditing hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 他のオブジェクトで塞がれたりしないInputFieldのラッパーのコントローラ
/// </summary>
public class ScrollableInputField : MonoBehaviour
{
    public bool         isHideInputField;
    public UnityEvent   OnFocus = new UnityEvent();     // クリック始まったときの外部トリガ

    private Image		imgInputFldRaycastBlockImage;       // Image
    private InputField  inputFld;
    private Button		btn;
    private bool		isStarted;          // Start呼ばれたか
    private bool		isEnable = true;    // 有効か

    void Start()
    {
        isStarted = true;
		inputFld = GetComponentInChildren<InputField>();
        if (isHideInputField)
        {
            inputFld.gameObject.SetActive(false);
        }
		imgInputFldRaycastBlockImage = inputFld.GetComponent<Image>();
		btn = GetComponentInChildren<Button>();
        SetEnable(isEnable);
        // クリックでInputFieldがフォーカスされるように設定
        if (inputFld != null && btn != null)
        {
            btn.onClick.AddListener(() =>
            {
                ActivateInputField();
            });
        }
    }

    // InputFieldの開け閉めはOver系に任せているので外から操作するとShow/Hideを誤った無効化が起こる
    // 有効無効しか設定させないように
    public void SetEnable(bool isOn)
    {
        isEnable = isOn;
        // Before Start only the flag is stored, and Start applies it.
        if (!isStarted) return;

        // Disabling turns off the field's Image, hides the Button and, when the field is visible,
        // makes it non-interactable.
        imgInputFldRaycastBlockImage.enabled = isEnable;
        if (!isHideInputField)
            inputFld.interactable = isEnable;
        if (btn != null)
            btn.gameObject.SetActive(isEnable);
    }

    // InputField編集が終わったら元に隠して無効化
    public void OnEndEditing()
    {
        if (isHideInputField)
        {
            inputFld.gameObject.SetActive(false);
        }
    }

    public void ActivateInputField()
    {
        // A disabled wrapper ignores activation, and OnFocus is not raised.
        if (isEnable)
        {
            if (isHideInputField)
            {
                inputFld.gameObject.SetActive(true);
            }
            inputFld.ActivateInputField();
            OnFocus.Invoke();
        }
    }
}
