/*
 * Detects a long press on an item. Pressing starts a 0.2-second LeanTween delayed call, and if the
 * pointer is still down when it fires, the item becomes gripped and the callback receives true.
 * Releasing without dragging ends the grip with false. Once SetDragingFlag has marked a drag, only
 * OnPointerUpInScroll ends it, so the owning scroll view must call that on release.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ロングタップで並び替え対象のアイテムを伝えるコンポーネント
/// </summary>
public class GripEventRecver : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary> ロングタップの有効判定にかかる時間 </summary>
    const float judgeTimeLongPress = 0.2f;

    private Action<bool>    CallbackOnGripItem;

    private bool            isDown;
    private int             idTimerLongPress;
    private bool            isGripped;
    private bool            isDragged;

    // Start is called before the first frame update
    void Start()
    {
    }
    
    void OnDisable()
    {
        CancelDelayedCall();
    }

    // Callback設定　Itemプールリサイクル時に設定
    public void SetCallbackGripItem(Action<bool> callback)
    {
        CallbackOnGripItem = callback;
    }

    private void CancelDelayedCall()
    {
        if (0 < idTimerLongPress)
        {
            LeanTween.cancel(idTimerLongPress);
            idTimerLongPress = 0;
            isDown = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 pos = transform.InverseTransformPoint(eventData.position);
        Debug.Log("---------------------OnPointerDown:" + pos);
        // Any earlier timer is cancelled first, so only the latest press can grip.
        CancelDelayedCall();

        isDown = true;
        idTimerLongPress = LeanTween.delayedCall(judgeTimeLongPress, () =>
        {
            // Zeroing the id here keeps a later CancelDelayedCall from cancelling an id that has
            // already fired.
            idTimerLongPress = 0;
            if (isDown)         // 離されていない
            {
                isGripped = true;
                if (CallbackOnGripItem != null) CallbackOnGripItem(true);
            }
        }).id;
    }
    /// <summary>
    /// タップ終了時
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("OnPointerUp");
        // Clearing isDown makes a timer still pending at release skip the grip, so presses shorter
        // than 0.2 seconds never grip.
        isDown = false;
        // PointerUp(ドラッグなし)時は明示的にオフにする
        if (isGripped && !isDragged)
        {
            isGripped = false;
            if (CallbackOnGripItem != null) CallbackOnGripItem(false);
        }
    }

    public void OnPointerUpInScroll()
    {
        Debug.Log("OnPointerUpInScroll");
        isGripped = false;
        isDragged = false;
        if (CallbackOnGripItem != null) CallbackOnGripItem(false);
    }

    public void SetDragingFlag()
    {
        isDragged = true;
    }
}
