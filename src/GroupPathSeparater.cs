/*
 * Shows a group path label and a shortcut button that hands the stored item ID to a callback. A
 * path set before Start is displayed once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GroupPathSeparater : MonoBehaviour {

	[SerializeField] Text textPath;
	[SerializeField] Transform tfShortCutButton;

	bool isStarted;
	int itemID;
	string path;

	System.Action<int> CallbackOnClickShortCut;

	void Start () {
		isStarted = true;
		SetContent();

		StartCoroutine(SetShortCutParentWithDelay());
	}

	IEnumerator SetShortCutParentWithDelay() {
		yield return null;
		// After one frame, the button is reparented to this row's parent, keeping its world
		// position, and placed last so it sits outside and above this row.
		tfShortCutButton.SetParent(transform.parent, true);
		int sibIdx = transform.parent.childCount + 1;
		tfShortCutButton.SetSiblingIndex(sibIdx);
	}

	public void SetValues(int itemID, string path, System.Action<int> callbackShortCut) {
		this.itemID = itemID;
		this.path = path;
		this.CallbackOnClickShortCut = callbackShortCut;

		SetContent();
	}

	public void SetContent() {
		if( ! isStarted ) return;

		textPath.text = path;
	}

	public void OnClickShortCut() {
		if(CallbackOnClickShortCut != null) {
			CallbackOnClickShortCut(itemID);
		}
	}
}
