/*
 * Shows a label with a check mark that flips on click and reports the new state through a
 * callback. Values set before Start are stored and displayed once Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckItemRow : MonoBehaviour {

	[SerializeField] Text textItemName;
	[SerializeField] GameObject objCheckMark;

	System.Action<bool> callActionSetValue;

	bool isStarted;
	bool isOn;
	string sItemName = string.Empty;

	void Start () {
		isStarted = true;
		SetContent();
	}

	public void SetValues(bool isOn, string itemName, System.Action<bool> callActionSetValue) {
		this.isOn = isOn;
		this.sItemName = itemName;
		this.callActionSetValue = callActionSetValue;

		SetContent();
	}
	
	public void SetContent()
	{
		if( ! isStarted ) return;
		
		textItemName.text = sItemName;
		objCheckMark.SetActive(isOn);
	}

	public void OnClick() {
		isOn = ! isOn;
		objCheckMark.SetActive(isOn);

		if(callActionSetValue != null) callActionSetValue(isOn);

	}
}
