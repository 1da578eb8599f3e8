/*
 * Shows an item's icon in a popup that offers close and change-icon actions. As with the other
 * popups, a ShowPopup call made before Start only records its arguments, and Start replays it.
 */
using System;
using UnityEngine;

public class IconViewPopup : MonoBehaviour
{
    [SerializeField] private GameObject objPopup;
    [SerializeField] private CanvasGroup canvPopup;
    [SerializeField] private UnityEngine.UI.RawImage imgIcon;

    /// <summary>
    /// Supplied by the caller at each show and run by the change-icon button.
    /// </summary>
    private Action OnClickChangeIcon;

    private bool isStarted = false;
    private bool isShowStartEnd = false;

    private ItemModel itemMdl;

    void Start()
    {
        isStarted = true;
        HidePopup();

        if (isShowStartEnd)
        {
            ShowPopup(itemMdl, OnClickChangeIcon);
        }
    }

    private void HidePopup(bool withAnime = false)
    {
        if (withAnime == false)
        {
            canvPopup.interactable = false;
            canvPopup.blocksRaycasts = false;
            objPopup.SetActive(false);
            return;
        }
        LeanTween.alphaCanvas(canvPopup, 0.0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete(() =>
        {
            canvPopup.interactable = false;
            canvPopup.blocksRaycasts = false;
            objPopup.SetActive(false);
        });
    }

    public void ShowPopup(ItemModel itemMdl, Action OnClickChangeIcon)
    {
        objPopup.SetActive(true);
        this.itemMdl = itemMdl;
        this.OnClickChangeIcon = OnClickChangeIcon;

        if (isStarted == false)
        {
            isShowStartEnd = true;
        }
        else
        {
            // The texture is looked up again from the item's icon ID on every show.
            imgIcon.texture = DataManager.Instance.GetIconTextureWithID(itemMdl.iIconID, false, true);
            LeanTween.cancel(canvPopup.gameObject);
            canvPopup.alpha = 0.0f;
            canvPopup.interactable = true;
            canvPopup.blocksRaycasts = true;
            LeanTween.alphaCanvas(canvPopup, 1f, GlobalDefine.DF_ANITIME_DIALOG_SHOW);
        }
    }

    public void OnClickClose()
    {
        HidePopup(true);
    }

    public void OnClickChangeIconButton()
    {
        // The fade-out only starts here, so the callback runs while the popup is still fading, not
        // after the fade ends.
        HidePopup(true);
        OnClickChangeIcon?.Invoke();
    }
}
