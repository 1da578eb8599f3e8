/*
 * Drives an on/off switch that can be tapped or dragged. The knob rectCircle moves between posOffX
 * and posOnX while the rectBaseOn and rectBaseOff images swap alpha. A tap toggles through
 * OnClick, and a drag toggles through OnDrag as the pointer crosses the middle. OnDragEnd reports
 * the net change once, then holds lockOfClick for one frame so the click that follows the drag is
 * swallowed. Visual updates wait until Start, so SetState before then only stores isOn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// アップルストア測テンプレート、OnOffスイッチ
/// </summary>
public class OnOffButton : MonoBehaviour
{
    [SerializeField]
    private RectTransform   rectCircle;
    [SerializeField]
    private RectTransform   rectBaseOff;
    [SerializeField]
    private RectTransform   rectBaseOn;
    public float            animeTime;
    public float            posOnX;
    public float            posOffX;
    public bool             isOn;

    private bool            isStarted;
    private Action<bool>    callbackOnClick;
    private float           offsetCenterX;
    private float           judgeDragLen;
    private float           dragDeltaXCnt;
    private bool            lockOfClick;
    private bool            tmpOnOff;

    private void Start()
    {
        isStarted = true;
        ChangeState(false);
        RectTransform rect = GetComponent<RectTransform>();
        // Horizontal distance from the pivot to the rect's center in local units; a 120-wide rect
        // gives 60 with pivot.x 0 and 0 with pivot.x 0.5.
        offsetCenterX = rect.rect.width * (0.5f - rect.pivot.x);
        // A drag must travel a third of the width, 40 units for a 120-wide rect, before it can
        // flip the switch.
        judgeDragLen = rect.rect.width / 3;
    }

    public void SetCallbackOnClick(Action<bool> callback)
    {
        callbackOnClick = callback;
    }

    public void SetState(bool isOn, bool interactable = true)
    {
        // Needs a Button on this object; its interactable flag also gates the drag handlers.
        GetComponent<Button>().interactable = interactable;
        this.isOn = isOn;
        ChangeState(false);
    }

    private void ChangeState(bool withAnimation)
    {
        if (!isStarted) return;
        if (withAnimation)
        {
            LeanTween.alpha(rectBaseOn, isOn ? 1.0f : 0.0f, animeTime);
            LeanTween.alpha(rectBaseOff, isOn ? 0.0f : 1.0f, animeTime);
            // Tweens run for animeTime, and setEaseOutBack makes the knob overshoot slightly
            // before it settles.
            LeanTween.moveX(rectCircle, isOn ? posOnX : posOffX, animeTime).setEaseOutBack();
        }
        else
        {
            var img = rectBaseOn.transform.GetComponent<Image>();
            if (img != null)
            {
                var tempColor = img.color;
                tempColor.a = isOn ? 1.0f : 0.0f;
                img.color = tempColor;
            }

            img = rectBaseOff.transform.GetComponent<Image>();
            if (img != null)
            {
                var tempColor = img.color;
                tempColor.a = isOn ? 0.0f : 1.0f;
                img.color = tempColor;
            }

            Vector2 v = rectCircle.anchoredPosition;
            v.x = isOn ? posOnX : posOffX;
            rectCircle.anchoredPosition = v;
        }
    }

    public void OnClick()
    {
        if (lockOfClick)
        {
            lockOfClick = false;
            return;
        }

        ActionClicked();
    }

    private void ActionClicked(bool invokeAction = true)
    {
        isOn = !isOn;
        ChangeState(true);
        if (invokeAction && callbackOnClick != null)
        {
            callbackOnClick(isOn);
        }
    }

    
    private bool CheckGetInteractable()
    {
        return GetComponent<Button>().interactable;
    }

    public void OnDragStart()
    {
        if (!CheckGetInteractable()) return;

        dragDeltaXCnt = 0;
        lockOfClick = true;
        // Remembers the state at drag start so OnDragEnd can tell whether the drag changed it.
        tmpOnOff = isOn;
    }
    public void OnDragEnd()
    {
        if (!CheckGetInteractable()) return;
        dragDeltaXCnt = 0;
        lockOfClick = true;
        // Flipping twice within one drag ends equal to tmpOnOff and reports nothing.
        if (tmpOnOff != isOn)
        {
            if (callbackOnClick != null)
            {
                callbackOnClick(isOn);
            }
            Debug.Log("@@@@@@@@@@@@@@@@@@@@@@ callbackOnClick: Invoke :" + isOn);
        }
        StartCoroutine(OffLockOfClick());
    }

    // ドラッグ終了時のクリック判定をスキップしたフレーム後に外すのが必要な条件なので少し遅らせる
    private IEnumerator OffLockOfClick()
    {
        yield return null;
        lockOfClick = false;
    }


    public void OnDrag(BaseEventData bed)
    {
        if (!CheckGetInteractable()) return;

        PointerEventData ped = (PointerEventData)bed;
        // The delta accumulates across frames and is reset after each flip, so each further flip
        // needs another third of the width.
        dragDeltaXCnt += ped.delta.x;
        
        if (isOn)
        {
            // When on, a rightward drag past the threshold with the pointer right of center flips
            // the switch; when off, the same happens for a leftward drag with the pointer left of
            // center.
            if (judgeDragLen < dragDeltaXCnt)
            {
                Vector3 v = transform.InverseTransformPoint(ped.position);
                if (offsetCenterX < v.x)
                {
                    dragDeltaXCnt = 0;
                    ActionClicked(false);        // ラインぎりぎりでOFFにドラッグ移動、指を離すでやっているのでInvokeしない
                }
            }
        }
        else
        {
            if (dragDeltaXCnt < -judgeDragLen)
            {
                Vector3 v = transform.InverseTransformPoint(ped.position);
                if (v.x < offsetCenterX)
                {
                    dragDeltaXCnt = 0;
                    ActionClicked(false);        // ラインぎりぎりでONにドラッグ移動、指を離すでやっているのでInvokeしない
                }
            }
        }
    }
}
