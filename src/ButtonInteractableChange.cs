/*
 * Applies a requested Button interactable change one frame later through a coroutine, and cancels
 * a pending change when a new request matches the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ButtonInteractableChange : MonoBehaviour {

	Button btnThis;
	bool toOn;
	Coroutine corChange;

	void Start () {
		btnThis = GetComponent<Button>();
		if(btnThis == null) GameObject.Destroy(this);
	}

	public void ChangeInteractable(bool isOn) {
		if(btnThis.interactable != isOn) {
			toOn = isOn;
			corChange = StartCoroutine(ChangeInteractable());
		} else {
			if(corChange != null) StopCoroutine(corChange);
		}
	}

	IEnumerator ChangeInteractable() {
		yield return null;
		btnThis.interactable = toOn;
		corChange = null;
	}

}
