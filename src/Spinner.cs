/*
 * Builds a vertical list of toggles from value and label arrays inside a CarouselToggler's
 * content, and reports the value the carousel snaps to. SetValues stores the data and rebuilds
 * once Start has run. Each item is named after its value so that a snap can be parsed back into a
 * number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using AsPerSpec;

public class Spinner : MonoBehaviour {

	[SerializeField] GameObject prefabSpinItem;
	[SerializeField] ToggleGroup tglGroup;
	[SerializeField] RectTransform rectContent;

	public int value;
	int initValue;
	float itemWidth;

	bool isStarted;
	CarouselToggler csToggler;

	System.Action<Spinner> callbackSnapEnded;

	List<int> listValues = new List<int>();
	List<string> listLabels = new List<string>();

	void Start() {
		csToggler = GetComponent<CarouselToggler>();

		isStarted = true;
		SetContent();

		csToggler.OnSnapEnded += SnapEnded;
	}

	public void SetValues(int[] vals, string[] sLbls, int initValue, float itemWidth, System.Action<Spinner> callbackSnapEnded) {
		listValues.Clear();
		listLabels.Clear();

		listValues.AddRange(vals);
		listLabels.AddRange(sLbls);

		this.initValue = initValue;
		this.itemWidth = itemWidth;
		this.callbackSnapEnded = callbackSnapEnded;
		value = initValue;

		if(isStarted) SetContent();
	}

	void SetContent() {
		foreach(Transform tf in rectContent.transform) {
			GameObject.Destroy(tf.gameObject);
		}

		RectTransform rectItem = prefabSpinItem.GetComponent<RectTransform>();
		// Two extra rows are always reserved for the wrap copies. For example, 3 values at 30 high
		// give 150.
		float height = (listValues.Count + 2) * rectItem.rect.height;
		rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, height);

		float posY = 0;
		for (int i=0; i < listValues.Count; i++) {
			// With vertical wrap, the last value is copied before the first and the first after
			// the last. So {1,2,3} lays out downward as 3,1,2,3,1.
			if(i == 0 && csToggler.verticalWrap) {
				posY = InstantiateItem(listValues[listValues.Count-1], 
				                        listLabels[listValues.Count-1], true, posY);
			}

			posY = InstantiateItem(listValues[i], listLabels[i], false, posY);

			if(i == listValues.Count - 1 && csToggler.verticalWrap) {
				posY = InstantiateItem(listValues[0], listLabels[0], true, posY);
			}
		}

		// Centering waits a frame so that the destroyed items are gone and the new toggle states
		// are in place.
		if(0 < listValues.Count) StartCoroutine(CenterOnToggled());
	}

	IEnumerator CenterOnToggled() {
		yield return null;
		csToggler.CenterOnToggled();
	}
	
	float InstantiateItem(int val, string lbl, bool isDummy, float y) {
		float ret = y;

		GameObject tmpObj = GameObject.Instantiate(prefabSpinItem, rectContent.transform);
		tmpObj.name = val.ToString();

		RectTransform rectItem = tmpObj.GetComponent<RectTransform>();
		rectItem.sizeDelta = new Vector2(itemWidth, rectItem.sizeDelta.y);
		rectItem.anchoredPosition = new Vector2(rectItem.anchoredPosition.x, y);

		ret -= rectItem.rect.height;

		Text itemTxt = tmpObj.GetComponent<Text>();
		itemTxt.text = lbl;

		Toggle itemToggle = tmpObj.GetComponent<Toggle>();
		if(isDummy) {
			tmpObj.name += "_dummy";
			// The copies lose their Toggle, so they never join the group or become the selected
			// value.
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
		// Only a snap onto a toggle that is not already on updates value and calls back.
		if(!towards.isOn) {
			Debug.Log(name + ":SnapEnded:" + towards.name);
			int.TryParse(towards.name, out value);

			if(callbackSnapEnded != null) callbackSnapEnded(this);
		}
	}
	

}
