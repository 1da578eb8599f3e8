/*
 * Toggles a check box on tap, showing objCheckMark when on and passing the new state to the
 * callback; SetState before Start only stores the value, which Start then applies.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// チェックボタン：ON/OFFの2値
/// </summary>
public class OnOffCheckButton : MonoBehaviour
{
    [SerializeField]
    private Button          btnBox;
    [SerializeField]
    private Image           imgBox;
    [SerializeField]
    private GameObject      objCheckMark;
    [SerializeField]
    private Image           imgCheck;
    public bool             isOn;

    private bool            isStarted;
    private Action<bool>    callbackOnClick;

    private void Start()
    {
        isStarted = true;
        ChangeState();
    }

    public void SetCallbackOnClick(Action<bool> callback)
    {
        callbackOnClick = callback;
    }

    public void SetState(bool isOn)
    {
        this.isOn = isOn;
        ChangeState();
    }

    private void ChangeState()
    {
        if (!isStarted) return;
        objCheckMark.SetActive(isOn);
        // Swapping targetGraphic makes the Button's color tint act on whichever image is visible.
        btnBox.targetGraphic = isOn ? imgCheck : imgBox;
    }

    public void OnClick()
    {
        // The state flips before the callback runs, so the callback receives the new value.
        isOn = !isOn;
        ChangeState();
        if (callbackOnClick != null)
        {
            callbackOnClick(isOn);
        }
    }
}
