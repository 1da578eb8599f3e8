/*
 * Shows one stored text as a list cell, and when clicked passes that text to the
 * SelectInputHistoryController among its parents. Text set before Start is shown when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class TextCellItem : MonoBehaviour
{
	[SerializeField] Text textValue;
	public string txtVal = string.Empty;

	bool isStarted = false;

	void Start()
	{
		isStarted = true;
		SetContent();
	}

	public void SetValues(string txt)
	{
		txtVal = txt;
		if (isStarted) {
			SetContent();
		}
	}

	void SetContent()
	{
		textValue.text = txtVal;
	}


	public void OnClick () 
	{
		SelectInputHistoryController mainCtrl = this.GetComponentInParent<SelectInputHistoryController>();
		if (mainCtrl != null) {
			mainCtrl.OnClickItemButton(txtVal);
		}
	}
}
