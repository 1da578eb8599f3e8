/*
 * A selectable thumbnail cell in an icon grid. SetValues gives it an id, a texture and a click
 * callback, and the checkmark is driven from outside through SetCheck. When disabled, the cell
 * destroys its displayed texture unless DataManager reports it as cached.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class IconImageCell : MonoBehaviour
{
    /* Definitions for ScrollView.  */
    [SerializeField] private RawImage   imgThumb ;
    [SerializeField] private GameObject  objGridline;
    [SerializeField] private UnityEngine.UI.Image imgChecked;
    [NonSerialized] public int id = 0;
    public bool  IsChecked { get; private set; } = false;

    private Action<IconImageCell> callbackOnClick;
    private bool isStarted = false;

    private Texture2D texThumb = null;






    // Use this for initialization
    void Start()
    {
        this.isStarted = true;

        if (SettingData.Instance.isGridlineInIconView)
        {
            this.objGridline.SetActive(true);
        }
        else
        {
            // With the grid-line setting off, the line object is destroyed, not hidden, so it
            // cannot come back for this cell.
            Destroy(this.objGridline);
        }

        this.SetContent();
    }

    void OnDisable()
    {
        // Textures not in the shared cache are destroyed here; cached ones are left to
        // DataManager.
        if (this.imgThumb.texture != null && !DataManager.Instance.IsCachedIconTexture(this.imgThumb.texture))
        {
            Destroy(this.imgThumb.texture);
        }
    }

    public void SetValues(int id, Texture2D texThumb, Action<IconImageCell> callbackOnClick)
    {
        this.id = id;
        this.texThumb = texThumb;

        this.callbackOnClick = callbackOnClick;

        this.SetContent();
    }

    private void SetContent()
    {
        if (!this.isStarted)
        {
            return;
        }

        // Each new value resets the check, so a reused cell starts unchecked.
        this.SetCheck(false);    //  no item => No checkmark.

        this.imgThumb.texture = texThumb;
    }

    public void OnClick()
    {
        if (this.callbackOnClick != null)
        {
            this.callbackOnClick(this);
        }
    }



    public void SetCheck(bool isOn)
    {
        this.IsChecked = isOn;

        // Unlike SetContent, this does not wait for Start.
        this.imgChecked.gameObject.SetActive(this.IsChecked);
    }


}
