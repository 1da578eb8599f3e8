/*
 * Works like the vertical spinner but lays toggles out left to right in the carousel content and
 * reports the value it snaps to. It adds left and right buttons that shift the content by one
 * item, wrapping past either end, and then ask the carousel to snap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using AsPerSpec;

public class SpinnerH : MonoBehaviour {

	[SerializeField] GameObject prefabSpinItem;
	[SerializeField] ToggleGroup tglGroup;
	[SerializeField] RectTransform rectContent;

	public int value;
	int initValue;
	float itemHeight;

	bool isStarted;
	CarouselToggler csToggler;

	System.Action<SpinnerH> callbackSnapEnded;

	List<int> listValues = new List<int>();
	List<string> listLabels = new List<string>();

	void Start() {
		csToggler = GetComponent<CarouselToggler>();
		
		isStarted = true;
		SetContent();

		csToggler.OnSnapEnded += SnapEnded;
	}

	public void SetValues(int[] vals, string[] sLbls, int initValue, float itemHeight, System.Action<SpinnerH> callbackSnapEnded) {
		listValues.Clear();
		listLabels.Clear();

		listValues.AddRange(vals);
		listLabels.AddRange(sLbls);

		this.initValue = initValue;
		this.itemHeight = itemHeight;
		this.callbackSnapEnded = callbackSnapEnded;
		value = initValue;

		if(isStarted) SetContent();
	}

	/// <summary>
	/// The item width is read from the prefab in SetContent. The step buttons use it, so they
	/// depend on SetContent having run.
	/// </summary>
	float itemSizeW;
	void SetContent() {
		foreach(Transform tf in rectContent.transform) {
			GameObject.Destroy(tf.gameObject);
		}

		RectTransform rectItem = prefabSpinItem.GetComponent<RectTransform>();
		itemSizeW = rectItem.rect.width;
		// Two extra item widths are always reserved for the wrap copies. For example, 5 values at
		// 100 wide give 700.
		float width = (listValues.Count + 2) * itemSizeW;
		rectContent.sizeDelta = new Vector2(width, rectContent.sizeDelta.y);

		float posX = 0;
		for (int i=0; i < listValues.Count; i++) {
			if(i == 0 && csToggler.horizontalWrap) {
				posX = InstantiateItem(listValues[listValues.Count-1], 
				                        listLabels[listValues.Count-1], true, posX);
			}

			posX = InstantiateItem(listValues[i], listLabels[i], false, posX);

			if(i == listValues.Count - 1 && csToggler.horizontalWrap) {
				posX = InstantiateItem(listValues[0], listLabels[0], true, posX);
			}
		}

		if(0 < listValues.Count) StartCoroutine(CenterOnToggled());
	}

	IEnumerator CenterOnToggled() {
		yield return null;
		csToggler.CenterOnToggled();
	}
	
	float InstantiateItem(int val, string lbl, bool isDummy, float x) {
		float ret = x;

		GameObject tmpObj = GameObject.Instantiate(prefabSpinItem, rectContent.transform);
		tmpObj.name = val.ToString();

		RectTransform rectItem = tmpObj.GetComponent<RectTransform>();
		// Only the height comes from SetValues. The width stays the prefab's, which matches the
		// step of itemSizeW.
		rectItem.sizeDelta = new Vector2(rectItem.sizeDelta.x, itemHeight);
		rectItem.anchoredPosition = new Vector2(x, rectItem.anchoredPosition.y);

		ret += itemSizeW;

		// The label is found among the children here, while the vertical spinner reads it from the
		// item itself.
		Text itemTxt = tmpObj.GetComponentInChildren<Text>();
		itemTxt.text = lbl;

		Toggle itemToggle = tmpObj.GetComponent<Toggle>();
		if(isDummy) {
			tmpObj.name += "_dummy";
			GameObject.Destroy(itemToggle);
		} else {
			itemToggle.group = tglGroup;
			if(val == initValue) {
				itemToggle.isOn = true;
			}
		}

		return ret;
	}

	void SnapEnded(Toggle towards) {
		// Every snap resets the carousel's inertia stop threshold to 10.
		csToggler.inertiaStopThreshold = 10f;
		
		if(!towards.isOn) {
			Debug.Log(name + ":SnapEnded:" + towards.name);
			int.TryParse(towards.name, out value);

			if(callbackSnapEnded != null) callbackSnapEnded(this);
		}
	}

	public void OnClickRight() {
		// This moves the content one item left and wraps at minus half the total width. For
		// example, width 100 and 5 values give a min of -250, so -200 steps to -300, which wraps
		// to 250 + (-50) = 200.
		float min = - (itemSizeW * listValues.Count) / 2;
		
		Vector2 vec = rectContent.anchoredPosition;

		float posX = vec.x - itemSizeW;
		if(posX <= min) posX = -min + (posX - min);
		vec.x = posX;
		
		rectContent.anchoredPosition = vec;

		csToggler.SnapToClosest();
	}

	public void OnClickLeft() {
		float max = (itemSizeW * listValues.Count) / 2;
		
		Vector2 vec = rectContent.anchoredPosition;
		
		float posX = vec.x + itemSizeW;
		// This mirrors OnClickRight. With a max of 250, 200 steps to 300 and wraps to -250 + 50 =
		// -200.
		if(max <= posX) posX = -max + (posX - max);
		vec.x = posX;
		
		rectContent.anchoredPosition = vec;

		csToggler.SnapToClosest();
	}
	
}
