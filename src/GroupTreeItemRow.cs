/*
 * Shows one row of a group tree: a name indented by tree level, an icon looked up by icon ID, and
 * a checkmark. SetValues stores the data and the click callback. Nothing is drawn until Start has
 * run, so values given earlier are applied by the SetContent call in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GroupTreeItemRow : MonoBehaviour
{
    [SerializeField] private RectTransform  rectCellContent;
    [SerializeField] private RawImage       rawIcon;
    [SerializeField] private Text           textGroupName;
    [SerializeField] private GameObject     objCheckMark;

    private System.Action<GroupTreeItemRow> callbackOnClick;
    /// <summary>
    /// Set in Start. Until then SetContent and the checkmark display do nothing, and values are
    /// only kept in fields.
    /// </summary>
    private bool isStarted = false;

    public string   sName = string.Empty;
    public int      id = 0;
    public bool     isChecked = false;
    public int      iconID = 0;
    private int     level = 0;
    /// <summary>
    /// Remembers the indent already added to the content's left offset, so a later SetContent
    /// applies only the difference.
    /// </summary>
    private float   indentX = 0f;

    private const float INDENT_X = 40f;



    // Use this for initialization
    void Start()
    {
        this.isStarted = true;

        this.SetContent();
    }



    public void SetValues(int id, int level, int iconID, string s, Action<GroupTreeItemRow> callbackOnClick)
    {
        this.id = id;
        this.level = level;
        this.iconID = iconID;
        this.sName = s;
        this.callbackOnClick = callbackOnClick;

        this.SetContent();
    }

    private void SetContent()
    {
        if (!this.isStarted)
        {
            return;
        }

        // Rows with id 0 get no icon, and the name's left edge is pinned at 25.
        if (this.id == 0)
        {
            this.rawIcon.gameObject.SetActive(false);

            RectTransform   rectTextName = this.textGroupName.GetComponent<RectTransform>();

            Vector2         offsetMin = rectTextName.offsetMin;
            offsetMin.x = 25f;
            rectTextName.offsetMin = offsetMin;
        }
        else
        {
            this.rawIcon.texture = DataManager.Instance.GetIconTextureWithID(this.iconID, true, true);
        }

        // The level is capped at 12, so the indent is at most 480. Example: level 2 first adds 80;
        // a later level 3 adds 120 - 80 = 40, giving 120 in total, not 200.
        int level = Mathf.Min(this.level, 12);
        Vector2         offsetMinCont = this.rectCellContent.offsetMin;
        offsetMinCont.x += GroupTreeItemRow.INDENT_X * level - this.indentX;
        this.indentX = GroupTreeItemRow.INDENT_X * level;
        this.rectCellContent.offsetMin = offsetMinCont;

        this.textGroupName.text = this.sName;

        this.SetCheckmark(this.isChecked);
    }

    public void OnClick()
    {
        if (this.callbackOnClick != null)
        {
            // The callback runs before the toggle, so it still sees the old isChecked value.
            this.callbackOnClick(this);
        }

        this.SetCheckmark(!this.isChecked);
    }

    public void SetCheckmark(bool isOn)
    {
        this.isChecked = isOn;

        if (this.isStarted)
        {
            this.objCheckMark.SetActive(this.isChecked);
        }
    }
}
