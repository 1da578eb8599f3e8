/*
 * Draws one grid cell for an ItemModel, which is either an item or a folder according to
 * iItemType. Items show name, current amount, unit, date caption and limit date. Each part is
 * hidden unless its SettingData flag is on and it has text, and the amount and date are colored by
 * the model's warning levels. Folders show the name and count badges from the TreeCntModel for the
 * folder's id. SetValues and SetEditMode both redraw through SetContent, which does nothing until
 * Start has run and a model is set. After the local data changes, CheckDelAndOrderAndUpdateSelf
 * makes the cell follow the model's delete flag and order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class InventoryItemCell : MonoBehaviour
{
    [SerializeField] private RawImage   imgThumb;
    [SerializeField] private GameObject objGridline;

    [SerializeField] private Text       textName;
    [SerializeField] private Text       textNumOfItem;
    [SerializeField] private Text       textUnit;
    [SerializeField] private Text       textDateCapt;
    [SerializeField] private GameObject  dateCapt;
    [SerializeField] private UnityEngine.UI.Image imageDateCaptBG;
    [SerializeField] private Text       textBaseDate;
    [SerializeField] private Text       textItemCnt;
    [SerializeField] private UnityEngine.UI.Image imageItemCnt;
    [SerializeField] private Text       textAdvCnt;
    [SerializeField] private UnityEngine.UI.Image imageAdvCnt;
    [SerializeField] private Text       textWarnCnt;
    [SerializeField] private UnityEngine.UI.Image imageWarnCnt;
    [SerializeField] private Text       textDateAdvCnt;
    [SerializeField] private UnityEngine.UI.Image imageDateAdvCntBG;
    [SerializeField] private Text       textDateWarnCnt;
    [SerializeField] private UnityEngine.UI.Image imageDateWarnCntBG;

    [SerializeField] private GameObject objCellBGForEdit;

    private const float animeTime = 0.2f;

    /// <summary>
    /// Background alphas: BG_ALPHA for the folder count badges, BG_DATE_ALPHA for the date-count
    /// badges, and BG_DATECAPT_ALPHA for the date caption box.
    /// </summary>
    private const float BG_ALPHA = 0.92f;
    private const float BG_DATE_ALPHA = 0.80f;
    private const float BG_DATECAPT_ALPHA = 0.80f;


    public ItemModel itemData;

    private Action<ItemModel, InventoryItemCell> CallbackOnClickItem;
    /// <summary>
    /// Kept across redraws; every SetContent that gets past its guards shows or hides the edit
    /// background from this flag.
    /// </summary>
    private bool isEditMode = false;
    private bool isStarted = false;

    private Texture2D   texThumb = null;


    // Use this for initialization
    void Start()
    {
        this.isStarted = true;

        if (SettingData.Instance.isGridlineInGridView)
        {
            this.objGridline.SetActive(true);
        }
        else
        {
            // With the grid-line setting off, the line object is destroyed, not hidden.
            Destroy(this.objGridline);
        }

        this.SetContent();
    }



    public void SetValues(ItemModel itemData, Action<ItemModel, InventoryItemCell> callback)
    {
        this.itemData = itemData;
        this.CallbackOnClickItem = callback;

        this.SetContent();
    }

    public void SetContent()
    {
        if (!this.isStarted)
        {
            return;
        }

        if (this.itemData == null)
        {
            return;
        }

        // Width in pixels that the unit and limit-date texts must exceed, measured by preferred
        // width, before they get a shadow.
        float CENT_MARGIN = 39f;

        // When no icon texture is returned, the thumbnail is hidden rather than shown empty.
        this.texThumb = DataManager.Instance.GetIconTextureWithID(itemData.iIconID, true, true);
        if (this.texThumb != null)
        {
            this.imgThumb.gameObject.SetActive(true);
            this.imgThumb.texture = this.texThumb;
        }
        else
        {
            this.imgThumb.gameObject.SetActive(false);
        }

        if (this.itemData.iItemType == GlobalDefine.DF_ITEMTYPE_ITEM)
        {
            //  display "item name"
            if (itemData.sItemName.Trim() == String.Empty || !SettingData.Instance.isDispItemName)
            {
                this.textName.gameObject.SetActive(false);
            }
            else
            {
                this.textName.gameObject.SetActive(true);
                this.textName.text = itemData.sItemName;
            }

            // Reused for the date level further down; each use assigns it before reading it.
            int advWarnValue = 0;
            //  display current
            if (!SettingData.Instance.isDispNumOfCur)
            {
                this.textNumOfItem.gameObject.SetActive(false);
            }
            else
            {
                this.textNumOfItem.gameObject.SetActive(true);
                // The number of decimals comes from the format that GetFormatByAfterDotLen builds
                // from the step value mIncrDecr. Formatting with the invariant culture and then
                // calling ReplaceDecimalPoint gives the user's decimal mark whatever the device
                // culture is.
                this.textNumOfItem.text = DataManager.Instance.ReplaceDecimalPoint(itemData.mNumberOfPieces.ToString(DataManager.GetFormatByAfterDotLen(itemData.mIncrDecr), CultureInfo.InvariantCulture));

                // set color by "num of cur. normal/Adv/Warning"
                advWarnValue = itemData.NormalAdvWarnValue();
                // Level 2 gives the warning color, 1 gives attention, and any other value the
                // normal text color.
                if (advWarnValue == 2)
                {
                    //! Warn
                    this.textNumOfItem.color 
                        = ColorManager.Instance.GetColor(ColorManager.ColorType.Warning);
                }
                else if (advWarnValue == 1)
                {
                    //! Adv
                    this.textNumOfItem.color 
                        = ColorManager.Instance.GetColor(ColorManager.ColorType.Attention);
                }
                else
                {
                    //! NOT Over Warn/Adv
                    this.textNumOfItem.color
                        = ColorManager.Instance.GetColor(ColorManager.ColorType.Text1);
                }

                //  shadow is needed?
                int charNum = textNumOfItem.text.Length;
                // A shadow is added only when the amount has two or more characters. For a single
                // character, any shadow left from an earlier redraw is removed.
                this.OnOffShadow(this.textNumOfItem, (1 < charNum));
            }

            //  display "Unit"
            if (!SettingData.Instance.isDispNumerative)
            {
                this.textUnit.gameObject.SetActive(false);
            }
            else
            {
                this.textUnit.gameObject.SetActive(true);
                this.textUnit.text = itemData.sNumerative;
                // The text is assigned before the blank check, so a blank unit still replaces the
                // old text while hidden.
                if (this.textUnit.text.Trim() == String.Empty)
                {
                    this.textUnit.gameObject.SetActive(false);
                }
                else
                {
                    this.textUnit.gameObject.SetActive(true);
                    //  shadow is needed?
                    this.OnOffShadow(this.textUnit, (CENT_MARGIN < this.textUnit.preferredWidth));
                }
            }

            //  display DateCapt.
            if (!SettingData.Instance.isDispDateCapt)
            {
                this.textDateCapt.gameObject.SetActive(false);
            }
            else
            {
                this.textDateCapt.gameObject.SetActive(true);
                this.textDateCapt.text = itemData.sDateLabel;
                if (this.textDateCapt.text.Trim() == String.Empty)
                {
                    // A blank caption hides the whole dateCapt object, whereas the setting being
                    // off hides only the text object.
                    this.dateCapt.SetActive(false);
                }
                else
                {
                    this.dateCapt.SetActive(true);
                    // The caption background is resized to the text's preferred size so the box
                    // fits the caption.
                    this.SetImageBG(this.textDateCapt, this.imageDateCaptBG,
                        InventoryItemCell.BG_DATECAPT_ALPHA, true);
                }
            }

            //  display BaseDate
            if (!SettingData.Instance.isDispLimitDate)
            {
                this.textBaseDate.gameObject.SetActive(false);
            }
            else
            {
                this.textBaseDate.gameObject.SetActive(true);
                this.textBaseDate.text = DataManager.Instance.GetDateShortFormat(itemData.iBaseDate, true);
                // A limit date that formats to blank text is hidden.
                if (this.textBaseDate.text.Trim() == String.Empty)
                {
                    this.textBaseDate.gameObject.SetActive(false);
                }
                else
                {
                    this.textBaseDate.gameObject.SetActive(true);
                    //  shadow is needed?
                    this.OnOffShadow(this.textBaseDate, (CENT_MARGIN < this.textBaseDate.preferredWidth));

                    // set color by Baset Limit Date
                    advWarnValue = itemData.NormalAdvWarnDate();

                    if (advWarnValue == 2)
                    {
                        //! Warn
                        this.textBaseDate.color
                            = ColorManager.Instance.GetColor(ColorManager.ColorType.Warning);
                    }
                    else if (advWarnValue == 1)
                    {
                        //! Adv
                        this.textBaseDate.color
                            = ColorManager.Instance.GetColor(ColorManager.ColorType.Attention);
                    }
                    else
                    {
                        //! NOT Over Warn/Adv
                        this.textBaseDate.color
                            = ColorManager.Instance.GetColor(ColorManager.ColorType.Text1);
                    }
                }
            }
        }
        else if (this.itemData.iItemType == GlobalDefine.DF_ITEMTYPE_FOLDER)
        {
            //! set values by iItemType = "group"

            //  display "group name"
            if (itemData.sItemName.Trim() == String.Empty || !SettingData.Instance.isDispGroupName)
            {
                this.textName.gameObject.SetActive(false);
            }
            else
            {
                this.textName.gameObject.SetActive(true);
                this.textName.text = itemData.sItemName;
            }

            // get CntModel
            TreeCntModel cntModel = DataManager.Instance.GetCntModel(itemData.iItemID);
            // When no count model is returned for the folder id, the badges are left as they were.
            if (cntModel != null)
            {
                //  ItemCnt
                if (!SettingData.Instance.isDispNumOfItem)
                {
                    // Each badge is toggled through its text's parent, so the text and its image
                    // show or hide together.
                    textItemCnt.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    textItemCnt.transform.parent.gameObject.SetActive(true);
                    textItemCnt.text = cntModel.iItemCnt.ToString();
                    this.SetImageAlpha(this.imageItemCnt, InventoryItemCell.BG_ALPHA);
                }

                //  AdvCnt
                bool isOn = (0 < cntModel.iAdvCnt && SettingData.Instance.isDispNumOfWnAl);
                textAdvCnt.transform.parent.gameObject.SetActive(isOn);
                if(isOn)
                {
                    this.SetImageAlpha(this.imageAdvCnt, InventoryItemCell.BG_ALPHA);
                    textAdvCnt.text = cntModel.iAdvCnt.ToString();
                }

                //  WarnCnt
                isOn = (0 < cntModel.iWarnCnt && SettingData.Instance.isDispNumOfWnAl);
                textWarnCnt.transform.parent.gameObject.SetActive(isOn);
                if( isOn)
                {
                    this.SetImageAlpha(this.imageWarnCnt, InventoryItemCell.BG_ALPHA);
                    textWarnCnt.text = cntModel.iWarnCnt.ToString();
                }

                //  DateAdvCnt
                isOn = (0 < cntModel.iDateAdvCnt && SettingData.Instance.isDispDateOfWA);
                textDateAdvCnt.transform.parent.gameObject.SetActive(isOn);
                if (isOn)
                {
                    textDateAdvCnt.text = cntModel.iDateAdvCnt.ToString();
                    // Date-count badges get the background color at BG_DATE_ALPHA, without
                    // resizing.
                    this.SetImageBG(this.textDateAdvCnt, this.imageDateAdvCntBG, 
                        InventoryItemCell.BG_DATE_ALPHA);
                }

                //  DateWarnCnt
                isOn = (0 < cntModel.iDateWarnCnt && SettingData.Instance.isDispDateOfWA);
                textDateWarnCnt.transform.parent.gameObject.SetActive(isOn);
                if (isOn)
                {
                    textDateWarnCnt.text = cntModel.iDateWarnCnt.ToString();
                    this.SetImageBG(this.textDateWarnCnt, this.imageDateWarnCntBG,
                        InventoryItemCell.BG_DATE_ALPHA);
                }

            }
        }

        // Applies the edit background on every full redraw; AnimeEditModeOn then sets the same
        // object active again.
        this.objCellBGForEdit.SetActive(this.isEditMode);

        if (this.isEditMode)
        {
            this.AnimeEditModeOn();
        }
    }

    private void OnOffShadow(Text txt, bool isOn)
    {
        if (isOn)
        {
            // An existing Shadow is reused so repeated redraws do not stack components. It is
            // drawn in the background color, one pixel to the left, with alpha independent of the
            // text's.
            Shadow shadow = txt.GetComponent<Shadow>();
            if (shadow == null)
            {
                shadow = txt.gameObject.AddComponent<Shadow>();
            }
            shadow.effectColor = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);
            shadow.effectDistance = new Vector2(-1f, 0f);
            shadow.useGraphicAlpha = false;
        }
        else
        {
            Shadow shadow = txt.GetComponent<Shadow>();
            if (shadow != null)
            {
                // Removes the shadow completely so text that no longer needs it draws plain.
                Destroy(shadow);
            }
        }
    }

    private void SetImageBG(Text text, Image img, float alpha, bool isChgSize = false)
    {
        // Replaces the image color with the background color at the given alpha. With isChgSize,
        // the image also takes the text's preferred width and height.
        Color   col = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);
        col.a = alpha;
        img.color = col;
        if (isChgSize)
        {
            RectTransform   rect = img.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
        }
    }
    private void SetImageAlpha(Image img, float alpha)
    {
        // Keeps the image's own RGB and changes only alpha, unlike SetImageBG, which replaces the
        // color.
        Color col = img.color;
        col.a = alpha;
        img.color = col;
    }



    public void SetEditMode(bool isOn)
    {
        Debug.Log("---------------SetEditMode:" + isOn);
        this.isEditMode = isOn;
        this.SetContent();

        // Turning edit mode off also hides the background directly, since SetContent returns early
        // before Start or without a model. Turning it on before then takes effect when Start
        // redraws.
        if (!this.isEditMode)
        {
            this.AnimeEditModeOff();
        }
    }

    private void AnimeEditModeOn()
    {
        this.objCellBGForEdit.SetActive(true);
    }

    private void AnimeEditModeOff()
    {
        this.objCellBGForEdit.SetActive(false);
    }

    public void OnClick()
    {
        if (this.CallbackOnClickItem != null)
        {
            // The callback receives both the model and the cell.
            this.CallbackOnClickItem(this.itemData, this);
        }
    }


    public void CheckDelAndOrderAndUpdateSelf()
    {
        //! When Local DB update, check iOrder and update order on parent
        if (this.itemData.flgDel )
        {
            //  delete selfGo
            Destroy(this.gameObject);
        }
        else if (this.itemData.iItemOrder != this.transform.GetSiblingIndex())
        {
            // The model's order is used directly as the sibling index. Example: iItemOrder 2 with
            // the cell at index 4 moves it to 2, and the cells at 2 and 3 shift down by one.
            this.transform.SetSiblingIndex(this.itemData.iItemOrder);
        }
    }
}
