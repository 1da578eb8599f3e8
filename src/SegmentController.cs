/*
 * Manages a fixed set of segment buttons assigned in the Inspector and marks one as selected by
 * recoloring its ColorBlock, label and icon. Start takes its colors from ColorManager unless
 * ColorManager.isNoChange is set, choosing settings or viewer color types by forSettings. It then
 * wires each button to OnClickSegmentItem and applies selectedIndex if it is 0 or more. Clicks
 * update the selection and then forward the index to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// セグメントボタンを管理するクラス
/// </summary>
public class SegmentController : MonoBehaviour
{
    public bool         forSettings = true;         // 設定項目側かビューア項目側か

    public Button[]     btnSegItems;
    public Image[]      imgIconSegItems;
    public Color        colorFontOff;
    public Color        colorFontOn;
    public Color        colorBtnOff;
    public Color        colorBtnOn;
	public Color        colorBtnPressed;
    public bool         isNoEventIfSelected;

    public CanvasGroup  canvGp;         // 非表示(6項目分以外)にしたときは通常のグレー表示ではなく、部分表示されているところをドラッグで見れることが分かるように灰白色で表示したい
    public Image[]	    imgOutlines;

    private Action<int> callbackOnClickSegmentItem;
    public int          selectedIndex = -1;     // 外部できれいに設定させるため保持する変数との連携は同名に

    void Start()
    {
        // カラーマネージャから値を取得する
        if (!ColorManager.isNoChange)
        {
            colorBtnOn = ColorManager.Instance.GetColor(forSettings ? ColorManager.ColorType.SegButnForegroundHeader : ColorManager.ColorType.VwSegButnForegroundHeader);
            colorBtnOff = ColorManager.Instance.GetColor(forSettings ? ColorManager.ColorType.SegButnBackgroundHeader : ColorManager.ColorType.VwSegButnBackgroundHeader);
            colorBtnPressed = ColorManager.Instance.GetColor(forSettings ? ColorManager.ColorType.SegButnPressedHeader : ColorManager.ColorType.VwSegButnPressedHeader);
            colorFontOn = ColorManager.Instance.GetColor(forSettings ? ColorManager.ColorType.SegButnForegroundText : ColorManager.ColorType.VwSegButnForegroundText);
            colorFontOff = ColorManager.Instance.GetColor(forSettings ? ColorManager.ColorType.SegButnBackgroundText : ColorManager.ColorType.VwSegButnBackgroundText);
        }

        for (int i = 0; i < btnSegItems.Length; i++)
        {
            // Copying i gives each listener its own index; otherwise the closures would share the
            // single loop variable, and every button would report btnSegItems.Length.
            int idx = i;
            btnSegItems[i].onClick.AddListener(() =>
            {
                OnClickSegmentItem(idx);
            });
        }

        // selectIndex に 0以上が設定されている時は初期値を設定する（-1で初期値なしに設定している場合は、イベント処理が走っていないときにイベントが走ってしまう
        if (0 <= selectedIndex) SetSelectedItem(selectedIndex);
    }

    public void SetCallbackOnClickSegmentItem(Action<int> callback)
    {
        callbackOnClickSegmentItem = callback;
    }

    public void OnClickSegmentItem(int n)
    {
        if (isNoEventIfSelected && n == selectedIndex) return;       // 元と同じのを押した場合は変更ありに反映しない
        Debug.Log("OnClickSegmentItem:" + n.ToString());
        SetSelectedItem(n);
        if (callbackOnClickSegmentItem != null)
        {
            callbackOnClickSegmentItem(n);     //callback
        }
    }

    public void SetSelectedItem(int idx)
    {
        // Any idx that matches no button, such as -1, leaves every button in the off colors,
        // though selectedIndex still stores it.
        selectedIndex = idx;
        for (int i = 0; i < btnSegItems.Length; i++)
        {
            if (i == idx)
            {
                // ColorBlock is a struct, so it is copied, changed and assigned back; changing the
                // copy alone would not affect the button.
                ColorBlock cb = btnSegItems[i].colors;
                cb.normalColor = colorBtnOn;
                cb.highlightedColor = colorBtnOn;
                cb.pressedColor = colorBtnOn;
                btnSegItems[i].colors = cb;

                var txtUI = btnSegItems[i].GetComponentInChildren<Text>();
                if (txtUI != null)
                {
                    txtUI.color = colorFontOn;
                }
                // imgIconSegItems may be shorter than btnSegItems, and buttons past its end get no
                // icon color.
                if (i < imgIconSegItems.Length)
                {
                    imgIconSegItems[i].color = colorFontOn;
                }
            }
            else
            {
                ColorBlock cb = btnSegItems[i].colors;
                cb.normalColor = colorBtnOff;
                cb.highlightedColor = colorBtnOff;
                // Unselected buttons keep a distinct pressed color, while the selected one uses
                // colorBtnOn for all three states, so pressing it shows no change.
                cb.pressedColor = colorBtnPressed;
                btnSegItems[i].colors = cb;
                
                var txtUI = btnSegItems[i].GetComponentInChildren<Text>();
                if (txtUI != null)
                {
                    txtUI.color = colorFontOff;
                }
                if (i < imgIconSegItems.Length)
                {
                    imgIconSegItems[i].color = colorFontOff;
                }
            }
        }
    }

    public int NumberOfSegments()           // 必要な所だけ特に都度計算で出している
    {
        // Counts every assigned button, whether active or not.
        return btnSegItems.Length;
    }

    public string GetSelectedItemText()     // Buttonのテキストで判定する
    {
        // Returns an empty string when nothing is selected, when the index is out of range or when
        // the button has no Text child.
        if (0 <= selectedIndex && selectedIndex < btnSegItems.Length)
        {
            var txtUI = btnSegItems[selectedIndex].GetComponentInChildren<Text>();
            if (txtUI != null)
            {
                return txtUI.text;
            }
        }
        return string.Empty;
    }

    // セグメントの操作可否設定(2行目は非表示だが濃厚のアウトラインが来るので、消す→暗くする方針に)
    public void SetSegmentInteractable(bool isOn)
    {
        if (canvGp == null) return;

        if (isOn)
        {
            canvGp.alpha = 1.0f;
            canvGp.blocksRaycasts = true;

            if (0 <= selectedIndex && selectedIndex < imgOutlines.Length)
            {
                imgOutlines[selectedIndex].enabled = true;
            }
        } else
        {
            // At alpha 0.32 with raycasts no longer blocked, the segments are dimmed and ignore
            // input; the selected outline is hidden and is shown again when the segments are
            // re-enabled.
            canvGp.alpha = 0.32f;
            canvGp.blocksRaycasts = false;

            if (0 <= selectedIndex && selectedIndex < imgOutlines.Length)
            {
                imgOutlines[selectedIndex].enabled = false;
            }
        }
    }
}
