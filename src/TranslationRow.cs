/*
 * Shows one translation key with an editable value. It keeps both the value it was given and a
 * separate initial value, so the owner can detect edits, read back the key with the typed text, or
 * reset the field. Values set before Start are shown when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//==============================================================
/// <summary>
/// 言語翻訳行
/// </summary>
//==============================================================
public class TranslationRow : MonoBehaviour 
{
	[SerializeField] Text textKey;
	[SerializeField] InputField inputValue;

	bool isStarted = false;

	string key;
	string val;
	string initVal;

	//====================================================
	/// <summary>
	/// 初期化
	/// </summary>
	//====================================================
	void Start()
	{
		isStarted = true;
		SetContent();
	}

	//====================================================
	/// <summary>
	/// 値セット
	/// @param	key	キー
	/// @param	val	値
	/// @param	initVal	初期値
	/// </summary>
	//====================================================
	public void SetValues(string key, string val, string initVal)
	{
		this.key = key;
		this.val = val;
		this.initVal = initVal;

		if (isStarted) {
			SetContent();
		}
	}

	//====================================================
	/// <summary>
	/// コンテンツセット
	/// </summary>
	//====================================================
	void SetContent()
	{
		textKey.text = key;
		inputValue.text = val;
	}

	//====================================================
	/// <summary>
	/// 変更を加えられたかどうかの真偽を取得
	/// </summary>
	//====================================================
	public bool IsChangedValue() {
		// Compares the typed text with the value given to SetValues, not with initVal. After
		// SetInitValue, the row counts as changed whenever initVal differs from that value.
		return inputValue.text != val;
	}

	//====================================================
	/// <summary>
	/// キーと入力されている値を取得
	/// </summary>
	//====================================================
	public KeyValuePair<string, string> GetKeyAndInputValue () {
		// Pairs the key with whatever is currently typed, whether or not it changed.
		return new KeyValuePair<string, string>(key, inputValue.text);
	}

	//====================================================
	/// <summary>
	/// 初期値で上書きする
	/// </summary>
	//====================================================
	public void SetInitValue() {
		// Only the input field is overwritten. The stored value is kept, so IsChangedValue still
		// compares against it.
		inputValue.text = initVal;
	}
}
