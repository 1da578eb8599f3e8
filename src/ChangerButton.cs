/*
 * Cycles a row of icon images so only the one at selectedIndex is visible, moving forward and
 * wrapping to zero on each click and then passing the new index to an optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangerButton : MonoBehaviour
{
    [SerializeField] private Button btnBase;

    //先頭が、デフォルトアイテム
    [SerializeField] private Image[] imgIcons;

    public int selectedIndex;

    /// <summary>
    /// SetState before Start only stores the index; Start then applies it, and removes the
    /// component if there are no icons.
    /// </summary>
    private bool isStarted;

    private System.Action<int> callbackOnClick;

    private void Start()
    {
        if (imgIcons.Length == 0)
        {
            Destroy(this);
            return;
        }

        isStarted = true;

        ChangeState();
    }

    public void SetCallbackOnClick(System.Action<int> callback)
    {
        callbackOnClick = callback;
    }

    public void SetState(int idx)
    {
        // Indices at or past the icon count are ignored; a negative index is accepted and hides
        // every icon.
        if (imgIcons.Length <= idx)
        {
            return;
        }

        selectedIndex = idx;

        ChangeState();
    }

    private void ChangeState()
    {
        if (!isStarted)
        {
            return;
        }

        for (int i = 0; i < imgIcons.Length; i++)
        {
            imgIcons[i].gameObject.SetActive(i == selectedIndex);
        }
    }

    public void OnClick()
    {
        // With three icons, a click at index 2 moves to 3, which wraps back to 0.
        selectedIndex++;
        if (imgIcons.Length <= selectedIndex)
        {
            selectedIndex = 0;
        }

        ChangeState();
        // The callback runs after the icons are updated, with the new index.
        callbackOnClick?.Invoke(selectedIndex);
    }

    public void SetInteractable(bool isOn)
    {
        btnBase.interactable = isOn;
    }
}
