/*
 * A text cell for an icon category that reports its id through the click callback. Values set
 * before Start are shown when Start runs.
 */
using UnityEngine;
using UnityEngine.UI ;

public class IconCategoryCell : MonoBehaviour
{
    [SerializeField] private Text   textName;

    private System.Action<int> callbackOnClick;
    private bool isStarted = false;

    private int id = 0;
    private string sName = string.Empty;
    private bool isLink = false;




    // Use this for initialization
    void Start()
    {
        this.isStarted = true;

        this.SetContent();
    }

    public void SetValues(int id, string sName, System.Action<int> callbackOnClick, bool isLink = false)
    {
        this.id = id;
        this.sName = sName;
        this.isLink = isLink;

        this.callbackOnClick = callbackOnClick;
        this.SetContent();
    }

    public void SetContent()
    {
        if (!this.isStarted)
        {
            return;
        }

        this.textName.text = this.sName;

        // Link cells use the button color and best-fit sizing. Capping the maximum at the current
        // font size lets long names shrink but never grow.
        if (this.isLink)
        {
            this.textName.resizeTextForBestFit = true;
            this.textName.color 
                = ColorManager.Instance.GetColor(ColorManager.ColorType.Button);
            this.textName.resizeTextMaxSize = this.textName.fontSize;
        }
    }

    public void OnClick()
    {
        if (this.callbackOnClick != null)
        {
            // Only the id is passed back, not the cell.
            this.callbackOnClick(this.id);
        }
    }



}
