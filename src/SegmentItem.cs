/*
 * Runs one clickable segment button. It keeps an index and a label text, passes the index to a
 * registered callback when OnClick runs, and sets the button and label colors. Values and colors
 * set before Start are only stored, and Start applies them once the Button is found.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SegmentItem : MonoBehaviour {

	public int index;
	public Text textLabel;


	private Action<int> CallbackOnClick;

	private Color color_cell;
	private Color color_background_pressed;
	private Color color_font;


	private string label_text_str = string.Empty;
	private bool isStarted = false;
	private Button _button;


	public void SetValues(int idx, string lbl) {
		index = idx;
		label_text_str = lbl;
		// Before Start the label text is only stored, and Start writes it to the label.
		if(isStarted) {
			SetContent();
		}
	}

	public void SetOnClickCallback(Action<int> callback) {
		CallbackOnClick = callback;
	}



	// Use this for initialization
	void Start () {
		_button = GetComponent<Button>();
		isStarted = true;
		SetContent();
		SetColors(color_cell, color_background_pressed, color_font);
	}


	void SetContent() {
		if(textLabel != null) {
			textLabel.text = label_text_str;
		}
	}

	public void OnClick() {
		if(CallbackOnClick != null) {
			CallbackOnClick(index);
		}
	}


	/// <summary>
	/// Until Start has fetched _button, this only stores the three colors, and Start passes them
	/// back in. If SetColors is never called, Start applies the default Color values.
	/// </summary>
	public void SetColors(Color colorBtn, Color colorPressed, Color colorFont) {
		color_cell = colorBtn;
		color_background_pressed = colorPressed;
		color_font = colorFont;

		if(!isStarted) {
			return;
		}

		ColorBlock cb = _button.colors;
		cb.normalColor = colorBtn;
		cb.highlightedColor = colorBtn;
		cb.pressedColor = colorPressed;
		_button.colors = cb;

		if(textLabel != null) {
			textLabel.color = colorFont;
		}
	}

}
