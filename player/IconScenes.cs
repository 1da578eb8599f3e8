// The scene table: SelectIconScene (the icon picker, its own-icon popup) and the item screen's icon view popup.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
	static partial void AddIconArea(Dictionary<string, Action> scenes)
	{
		// AppManager.cs:536-544, SelectIconController.cs:127/147: the first root carries the picker
		// and its Canvas (+GraphicRaycaster).
		scenes["SelectIconScene"] = () => Root("SelectIconController", typeof(Canvas), typeof(SelectIconController));

		// SelectIconController.cs:255-263, 284-287: a cell's Button calls the cell's OnClick (the
		// image cell's check mark is its own object, IconImageCell.cs:85).
		Set("SelectIconController.prefabCategoryCell", Prefab<IconCategoryCell>("OnClick"));
		Set("SelectIconController.prefabIconImageCell", Prefab<IconImageCell>("OnClick"));
		// SelectIconController.cs:160/189/773 colour objIcons' Image; the category list and the icon
		// grid show and hide with objCategory and objIcons (:244/268/299).
		Set("SelectIconController.objIcons", new Spec { With = new[] { typeof(Image) } });
		Set("SelectIconController.tfCategoryContent", new Spec { Under = "objCategory" });
		// SelectIconController.cs:835 reads the grid's padding; :393-413 move and show the cells that
		// hold the add and pager buttons, which stay in the grid (:409-414).
		Set("SelectIconController.tfIconsContent", new Spec
		{
			Under = "objIcons", With = new[] { typeof(GridLayoutGroup) },
			Then = go => { foreach (string cell in new[] { "cellPagePrev", "cellPageNext", "cellAdd" }) Child(go.transform, cell); },
		});
		IconButton("btnAdd", "OnClickOrgIconAdd", "cellAdd");
		IconButton("btnPagePrev", "OnClickOrgIconPagePrev", "cellPagePrev");
		IconButton("btnPageNext", "OnClickOrgIconPageNext", "cellPageNext");
		// :416/425/443/451/457/469: the header's and the edit bar's buttons; Back returns to the categories.
		IconButton("objBtnBack", "OnClickBack", key: "Category");
		IconButton("objBtnClose", "OnClickClose", key: "Close");
		IconButton("objBtnEdit", "OnClickEdit", key: "Edit");
		IconButton("objBtnDone", "OnClickDone", key: "Done");
		IconButton("btnDelete", "OnClickDelete");
		IconButton("btnChange", "OnClickChange", key: "Change");
		// :105, :210: the header's title (the code never sets it); a tap on it scrolls to the top.
		Set("SelectIconController.textHeaderTitle", new Spec
		{
			With = new[] { typeof(Button) },
			Then = go => { Localized(go, "Choose Icon"); Wire(go.GetComponent<Button>(), go.GetComponentInParent<SelectIconController>(), "OnClickScrollTop"); },
		});
		Set("SelectIconController.textDelete", new Spec { Under = "btnDelete" });
		// SelectIconController.cs:513 shows textDelWarn, whose text the scene gives by key.
		Set("SelectIconController.textDelWarn", new Spec { Then = go => Localized(go, "Cannot Delete Icon Message") });
		// SelectIconController.cs:216/220: the three icon types, labelled by their keys.
		Set("SelectIconController.segmentIconType", LabelledSegments("Preset Icons", "Custom", "Recent"));
		// SelectIconController.cs:570-588: the add/edit popup fades its CanvasGroup, which holds the
		// title, the photo, the file name, the trim shape (0 none, 1 circle) and OK.
		Set("SelectIconController.canvOrgIconAddEditPopup", new Spec { Under = "objOrgIconAddEditPopup" });
		foreach (string f in new[] { "textPopTitle", "rawImageThumb", "textFileName" })
			Set("SelectIconController." + f, new Spec { Under = "canvOrgIconAddEditPopup" });
		IconButton("btnOrgIconAddEditPopOK", "OnClickOrgIconAddEditOK", "canvOrgIconAddEditPopup", "OK");
		// :650-671: the popup's camera, gallery and cancel buttons (no field holds them), with the
		// captions of the file name, the photo buttons and the trim shape, in the popup's order.
		Spec trimShape = LabelledSegments("", "");
		trimShape.Under = "canvOrgIconAddEditPopup";
		trimShape.Then += go =>
		{
			Transform popup = go.transform.parent;
			var sic = go.GetComponentInParent<SelectIconController>();
			foreach (string key in new[] { "Filename :", "add photo :", "shape :" }) Label(popup, key);
			TapChild(popup, "btnTakePhoto", sic, "OnClickTakePhoto");
			TapChild(popup, "btnChoosePhoto", sic, "OnClickChoosePhoto");
			TapChild(popup, "btnOrgIconAddEditPopCancel", sic, "OnClickOrgIconAddEditCancel", "Cancel");
			foreach (string name in new[] { "rawImageThumb", "Filename :", "textFileName", "add photo :", "btnTakePhoto", "btnChoosePhoto",
				"shape :", "segTrimShape", "btnOrgIconAddEditPopOK", "btnOrgIconAddEditPopCancel" })
				Named(popup, name).SetSiblingIndex(popup.childCount - 1);
		};
		Set("SelectIconController.segTrimShape", trimShape);
		// IconViewPopup.cs:36-47/73/82: the popup's fading group holds the icon, Close and Change Icon.
		Set("IconViewPopup.imgIcon", new Spec
		{
			Under = "canvPopup",
			Then = go =>
			{
				var popup = go.GetComponentInParent<IconViewPopup>();
				TapChild(go.transform.parent, "btnCloseIconView", popup, "OnClickClose", "Close");
				TapChild(go.transform.parent, "btnChangeIcon", popup, "OnClickChangeIconButton", "Change Icon");
			},
		});
		// SelectIconController.cs:752/757, DataManager.cs:3054-3066: the circle masks must be
		// 512x512 and 128x128 (blank placeholder art: opaque, so they trim nothing).
		Set("SelectIconController.texForTrim", new Spec { Value = OpaqueTexture(512) });
		Set("SelectIconController.texForTrimMini", new Spec { Value = OpaqueTexture(128) });
	}

	/// <summary>A picker button (the field's own object) that calls the picker's method, labelled by a key if given.</summary>
	static void IconButton(string field, string method, string under = null, string key = null) =>
		Set("SelectIconController." + field, Tap<SelectIconController>(method, key, under));

	/// <summary>Blank opaque art of the given square size.</summary>
	static Texture2D OpaqueTexture(int size)
	{
		var tex = new Texture2D(size, size);
		var pixels = new Color32[size * size];
		Array.Fill(pixels, new Color32(255, 255, 255, 255));
		tex.SetPixels32(pixels);
		return tex;
	}
}
