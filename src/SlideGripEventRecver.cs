/*
 * Tracks a horizontal drag on this object and reports the offset from the drag start while it
 * moves. At the end it classifies the drag as a fast rightward flick or not, using samples of
 * local X paired with DateTime ticks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class SlideGripEventRecver : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	Action CallbackOnDragStarted;
	Action<float> CallbackOnDrag;
	Action<bool> CallbackOnDragEnd;

	Vector3 stPos;
	List<KeyValuePair<float, long>> listDragPosXAndTicks = new List<KeyValuePair<float, long>>();

	void Start () {
		
	}

	public void SetCallback(Action callbackSt, Action<float> callbackDrag, Action<bool> callbackEnd) {
		CallbackOnDragStarted = callbackSt;
		CallbackOnDrag = callbackDrag;
		CallbackOnDragEnd = callbackEnd;
	}

	public void OnBeginDrag(PointerEventData eventData) {
		// 最後のドラッグのリストなので、ドラッグ開始時は消去
		listDragPosXAndTicks.Clear();
		
		// The screen position is converted into this object's local space, so offsets and speed
		// are in local units.
		stPos = transform.InverseTransformPoint(eventData.position);

		listDragPosXAndTicks.Add(new KeyValuePair<float, long>(stPos.x, DateTime.Now.Ticks));

		Debug.Log("OnBeginDrag stPos:" + stPos);

		if(CallbackOnDragStarted != null) CallbackOnDragStarted();

	}
	
	public void OnDrag(PointerEventData eventData) {
		Vector3 pos = transform.InverseTransformPoint(eventData.position);
		listDragPosXAndTicks.Add(new KeyValuePair<float, long>(pos.x, DateTime.Now.Ticks));

		float posX = pos.x - stPos.x;

		if(CallbackOnDrag != null) CallbackOnDrag(posX);
	}
	
	public void OnEndDrag(PointerEventData eventData) {
		Vector3 pos = transform.InverseTransformPoint(eventData.position);
		listDragPosXAndTicks.Add(new KeyValuePair<float, long>(pos.x, DateTime.Now.Ticks));

		Debug.Log("OnEndDrag pos:" + pos);
		int iLast = listDragPosXAndTicks.Count;
		// The speed spans the last sample and the one four before it. Fewer than five samples
		// therefore count as no flick.
		int iFrom = 4;
		if(iFrom < iLast) {
			long ticks = listDragPosXAndTicks[iLast - 1].Value - listDragPosXAndTicks[iLast - 1 - iFrom].Value;
			float distX = listDragPosXAndTicks[iLast - 1].Key - listDragPosXAndTicks[iLast - 1 - iFrom].Key;
			// Ticks are 100 ns, so this gives units per 10 ms. For example, 40 units over
			// 2,000,000 ticks (0.2 s) gives 2, which is above the threshold of 1. Leftward drags
			// are negative and report false.
			float speedX = distX * 100000.0f / ticks;

			Debug.Log("speed:" + speedX);

			if(1.0f < speedX) {
				if(CallbackOnDragEnd != null) CallbackOnDragEnd(true);
			} else {
				if(CallbackOnDragEnd != null) CallbackOnDragEnd(false);
			}
		} else {
			if(CallbackOnDragEnd != null) CallbackOnDragEnd(false);
		}

	}
}
