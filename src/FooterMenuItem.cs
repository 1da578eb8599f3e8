/*
 * Switches a footer entry's icon color, text color and font between a selected look and a normal
 * look.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterMenuItem : MonoBehaviour {

	public Image imageIcon;
	public Text textMenu;
	public Font fontSelected;

	Color colorImageSelected;
	Color colorTextSelected;
	Color colorImageNormal;
	Color colorTextNormal;
	Font fontNormal;

	void Start () {
		colorImageSelected = ColorManager.Instance.GetColor(ColorManager.ColorType.Button);
		colorTextSelected = ColorManager.Instance.GetColor(ColorManager.ColorType.Button);
		colorImageNormal = ColorManager.Instance.GetColor(ColorManager.ColorType.Button3);
		colorTextNormal = ColorManager.Instance.GetColor(ColorManager.ColorType.Button3);
		// The font assigned in the scene becomes the normal font. The colors and this font are
		// only filled in here, so a call before Start applies default values.
		fontNormal = textMenu.font;
	}
	
	public void ChangeMenuOnOff( bool on ) {

		if( on ) {

			imageIcon.color = colorImageSelected;
			textMenu.color = colorTextSelected;

			textMenu.font = fontSelected;

		} else {
			imageIcon.color = colorImageNormal;
			textMenu.color = colorTextNormal;

			textMenu.font = fontNormal;
		}
	}

}
