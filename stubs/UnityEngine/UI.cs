// Stand-in for the Unity engine: the UI components (UnityEngine.UI). Plain data holders: no
// rendering and no layout engine (LayoutRebuilder only sizes a vertical group's rect). Buttons,
// toggles and input fields fire their events when the player stands in for a tap or typed text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public enum HorizontalWrapMode { Wrap, Overflow }

	public class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public bool resizeTextForBestFit;
		public int resizeTextMaxSize;
		public HorizontalWrapMode horizontalOverflow;
		/// <summary>No font metrics here: a plain estimate of the laid-out size.</summary>
		public float preferredWidth => (text ?? "").Length * fontSize * 0.6f;
		public float preferredHeight => ((text ?? "").Split('\n').Length) * fontSize * 1.2f;
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public ColorBlock colors;
		/// <summary>Its own flag and every CanvasGroup above it, as Unity's Selectable checks them.</summary>
		public bool IsInteractable()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				var group = t.gameObject.GetComponent<CanvasGroup>();
				if (group != null && !group.interactable) return false;
			}
			return interactable;
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A tap on the button, as the EventSystem delivers it.</summary>
		public void Press() { if (isActiveAndEnabled && IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleGroup group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;
		public bool isOn
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (on && group != null) group.NotifyToggleOn(this);
				onValueChanged.Invoke(on);
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in transform.root.gameObject.GetComponentsInChildren<Toggle>(true))
				if (t != toggle && t.group == this) t.isOn = false;
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public string text = "";
		public Graphic placeholder;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public void ActivateInputField() { }
		public void DeactivateInputField() { }
		/// <summary>Text typed by the user: the field changes, then editing ends.</summary>
		public void Type(string value)
		{
			text = value;
			onValueChanged.Invoke(value);
			onEndEdit.Invoke(value);
		}
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool vertical = true, horizontal;
		public Vector2 normalizedPosition = new Vector2(0, 1);
		public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition.y = value; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class Slider : Selectable
	{
		public float value;
	}

	public class Mask : UIBehaviour { }
	public class Shadow : UIBehaviour
	{
		public Color effectColor;
		public Vector2 effectDistance;
		public bool useGraphicAlpha = true;
	}
	public class GraphicRaycaster : UIBehaviour { }

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(750, 1334);
		public float matchWidthOrHeight;
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
	}
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
	}

	public static class LayoutRebuilder
	{
		/// <summary>A rect with a VerticalLayoutGroup takes the height of its padding, its active children
		/// and the spacing between them (as a content that fits its vertical layout does once rebuilt).</summary>
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			var group = rect.GetComponent<VerticalLayoutGroup>();
			if (group == null) return;
			float height = group.padding.top + group.padding.bottom;
			int n = 0;
			foreach (Transform child in rect)
				if (child.gameObject.activeSelf) { height += ((RectTransform)child).sizeDelta.y; n++; }
			if (n > 1) height += group.spacing * (n - 1);
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
		}
	}
}
