// The scene table: the notes tab (TabNotesController and its rows).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
	static partial void AddNotesArea(Dictionary<string, Action> scenes)
	{
		// TabNotesController.cs:174/191 instantiate the row; TabMemoItemRow.cs:48 is the row's tap
		// (its button is added once the row's own button and image fields have their children).
		Set("TabNotesController.prefabTabMemoRow", new Spec
		{
			With = new[] { typeof(TabMemoItemRow) },
			Then = go => Wire(go.AddComponent<Button>(), go.GetComponent<TabMemoItemRow>(), "OnClick"),
		});
		// BaseItemRow.cs:222/231: the row's delete mark and delete button in edit mode.
		Set("BaseItemRow.btnDelMark", new Spec { Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<BaseItemRow>(), "OnClickDelMark") });
		Set("BaseItemRow.btnDelete", new Spec { Then = go => Wire(go.GetComponent<Button>(), go.GetComponentInParent<BaseItemRow>(), "OnClickDelete") });
		// TabNotesController.cs:155-158/288-295: the header's Back, Edit and Done buttons, labelled.
		Set("TabNotesController.objBack", Tap<TabNotesController>("OnClickBack", "Back"));
		Set("TabNotesController.objEdit", Tap<TabNotesController>("OnClickEdit", "Edit"));
		Set("TabNotesController.objDone", Tap<TabNotesController>("OnClickDone", "Done"));
		// TabNotesController.cs:96: a tap on the title bar scrolls the list to the top.
		Set("TabNotesController.textTitle", Tap<TabNotesController>("OnClickScrollTop"));
		// TabNotesController.cs:716 reads the content's layout group, :485 and :87 the images.
		Set("TabNotesController.tfContent", new Spec { With = new[] { typeof(VerticalLayoutGroup) } });
		Set("TabNotesController.scrollRect", new Spec { With = new[] { typeof(Image) } });
		Set("TabNotesController.rectDisplay", new Spec { With = new[] { typeof(Image) } });
		// TabNotesController.cs:153/501/556: the rows are in the list page, which hides while a note shows.
		Set("TabNotesController.rectList", new Spec
		{
			Then = go => { foreach (Transform t in go.transform.parent) if (t.name == "tfContent") t.SetParent(go.transform, false); },
		});
		// TabNotesController.cs:152/455: the note's page is the display; its content fades as one group.
		Set("TabNotesController.canvGpDisplay", new Spec { Under = "rectDisplay" });
		Set("TabNotesController.textContent", new Spec { Under = "canvGpDisplay" });
		Set("TabNotesController.textDateTime", new Spec { Under = "canvGpDisplay" });
		// TabNotesController.cs:326-429: the display's buttons (btnTextEdit is the tap on the text).
		foreach (string name in new[] { "TextEdit", "PrevArrow", "NextArrow", "TrashBox", "Share" })
			Set("TabNotesController.btn" + name, Tap<TabNotesController>("OnClick" + name, under: "canvGpDisplay"));
		// TabNotesController.cs:300: the header's add button.
		Set("TabNotesController.btnAdd", Tap<TabNotesController>("OnClickAdd"));
		// TabNotesController.cs:40: typing into the hidden input ends in OnEndEditing.
		Set("TabNotesController.inputContentHidden", new Spec
		{
			Under = "canvGpDisplay",
			Then = go => go.GetComponent<InputField>().onEndEdit.AddPersistentListener(go.GetComponentInParent<TabNotesController>(), "OnEndEditing"),
		});
	}
}
