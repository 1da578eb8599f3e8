/*
 * Shows a variable number of segment buttons from a pool of SegmentItem instances created from a
 * prefab under tfContent, and highlights one of them as selected. SetItemValues reuses or
 * instantiates one item per text and hides the rest. Clicks come back through OnClickSegmentItem,
 * which updates the selection and then forwards the index to the registered callback. Items are
 * never destroyed, so the pool only grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 可変数のセグメントボタンを管理するクラス
/// コードで全設定、プレハブから生成、Mdl2アイコンは最初から用意するタイプ
/// </summary>
public class MutableSegmentController : MonoBehaviour
{
    public GameObject           prefabSegItem;
    public Transform            tfContent;
    public Color                colorFontOff;
    public Color                colorFontOn;
    public Color                colorBtnOff;
    public Color                colorBtnOn;
    public Color                colorBtnPressed;
    public bool                 isNoEventIfSelected;

    private Action<int>         callbackOnClickSegmentItem;
    public int                  selectedIndex = -1;
    private List<SegmentItem>   listSegItems = new List<SegmentItem>();

    // Start is called before the first frame update
    void Start()
    {
    }

    public void SetItemValues(string[] aryText, int initialSelectedIndex)
    {
        // For example, with five pooled items and three texts, items 0 to 2 are shown and
        // relabelled and items 3 and 4 are hidden; a null array hides them all.
        int shownCount = 0;
        if (aryText != null)
        {
            foreach (var text in aryText)
            {
                if (shownCount < listSegItems.Count)
                {
                    listSegItems[shownCount].gameObject.SetActive(true);
                    listSegItems[shownCount].SetValues(shownCount, text);
                }
                else
                {
                    var obj = Instantiate(prefabSegItem, tfContent);
                    var segItem  = obj.GetComponent<SegmentItem>();
                    segItem.SetValues(shownCount, text);
                    listSegItems.Add(segItem);
                }
                // Set on reused items too, so every shown item reports to this controller.
                listSegItems[shownCount].SetOnClickCallback(OnClickSegmentItem);
                shownCount++;
            }
        }

        for (int i = shownCount; i < listSegItems.Count; i++)
        {
            listSegItems[i].gameObject.SetActive(false);
        }

        SetSelectedItem(initialSelectedIndex);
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
        selectedIndex = idx;
        // The loop stops at the first hidden item, which works because SetItemValues keeps the
        // shown items as a prefix of the list; an idx of -1 or past the end leaves every shown
        // item in the off colors.
        for (int i = 0; i < listSegItems.Count; i++)
        {
            // 余分なボタンは入り口で非表示にしている
            if (!listSegItems[i].gameObject.activeSelf) break;

            if (i == idx)
            {
                listSegItems[i].SetColors(colorBtnOn, colorBtnOn, colorFontOn);
            }
            else
            {
                listSegItems[i].SetColors(colorBtnOff, colorBtnPressed, colorFontOff);
            }
        }
    }
}
