/*
 * Resizes its own RectTransform to a child's height plus fixed top and bottom margins.
 */
using UnityEngine;

public class RectHeghtChanger : MonoBehaviour
{
    public float    marginTop;
    public float    marginBottom;
    RectTransform   rect;

    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        if (rect == null)
        {
            Destroy(this);
            return;
        }
    }

    public void ChangedChildSize(float h)
    {
        // With h 200, marginTop 10 and marginBottom 20, the height becomes 230; the width is kept.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, marginTop + h + marginBottom);
    }


}
