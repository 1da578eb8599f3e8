/*
 * Applies a color from the shared ColorManager theme to either the Camera background or the UI
 * Graphic on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorGetter : MonoBehaviour
{
    [SerializeField] private ColorManager.ColorType clType;

    private Graphic graphic;
    private Camera cam;

    private void Start()
    {
        // A Camera takes priority; the Graphic is looked up only when there is no Camera.
        cam = GetComponent<Camera>();
        if(cam == null)
        {
            graphic = GetComponent<Graphic>();
        }
        SetColorWithColorTheme();
    }

    public void SetColorWithColorTheme()
    {
        // When isNoChange is set, colors from the scene are left alone. The theme is applied once
        // in Start, so theme changes require calling this again.
        if(ColorManager.isNoChange)
        {
            return;
        }

        var color = ColorManager.Instance.GetColor(clType);

        if (cam != null)
        {
            Debug.Log("cam cl:" + color.ToString());
            cam.backgroundColor = color;
        }
        else if(graphic != null)
        {
            graphic.color = color;
        }
    }
}
