/*
 * At Start, sets a Text's string, font, size and optional X scale for Japanese or English,
 * depending on AppManager.IsJP. When a key is set, OnEnable instead fills the string from
 * DataManager's localized text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour
{
	[SerializeField] Font fontEnglish;
	[SerializeField] Font fontJapanese;

	[SerializeField] int fontSizeEn;
	[SerializeField] int fontSizeJp;
	
	[SerializeField] bool useScalingX;

	[SerializeField] string sKey = string.Empty;
	[SerializeField] string sEnglish = string.Empty;
	[SerializeField] string sJapanese = string.Empty;

	[SerializeField] float scaleXEn = 1.0f;
	[SerializeField] float scaleXJp = 1.0f;

	/// <summary>
	/// Localize this label on start.
	/// </summary>

	void Start ()
	{
		var text = GetComponent<Text>();
		
		// Sizes below 1 fall back to the size already on the Text.
		if(text != null && fontSizeJp < 1) fontSizeJp = text.fontSize;
		if(text != null && fontSizeEn < 1) fontSizeEn = text.fontSize;

		if (text != null)
		{
            if(AppManager.IsJP)
            {
				// In Japanese, the string and size change only when a Japanese string is given. In
				// either language a set key keeps the stored strings from being applied, and ◆
				// becomes a line break.
				if(sJapanese != string.Empty) {
					if(sKey == string.Empty) {
						text.text = sJapanese.Replace("◆", "\n");
					}
					text.fontSize = fontSizeJp;
				}
			}
            else
            {
				if(sKey == string.Empty) {
					text.text = sEnglish.Replace("◆", "\n");
				}
				text.fontSize = fontSizeEn;
			}
			
			if(AppManager.IsJP)
            {
				if(fontJapanese != null) text.font = fontJapanese;
			}
            else {
				if(fontEnglish != null) text.font = fontEnglish;
			}

			// locale for enlish on UI prefab
			if(useScalingX) {
				RectTransform rect = GetComponent<RectTransform>();
				float scaleX = AppManager.IsJP ? scaleXJp : scaleXEn;
				Vector3 vec = rect.localScale;
				vec.x = scaleX;
				rect.localScale = vec;
			}
		}
	}

	void OnEnable() {
		// OnEnable runs before Start on the first enable and again on each re-enable, so key text
		// is refreshed every time.
		if( sKey != string.Empty ) {
			if(DataManager.Instance == null) return;
			
			var text = GetComponent<Text>();
			if (text != null)
			{
				text.text = DataManager.Instance.GetLocalString(sKey);
			}
		}
	}
}
