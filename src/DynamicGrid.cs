/*
 * Sizes the cells of a GridLayoutGroup so that col columns and row rows fill the parent
 * RectTransform, keeping the Inspector cell size on any axis left at 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Grid可変
public class DynamicGrid : MonoBehaviour
{
    public int                  col;
    public int                  row;

    private void Start()
    {
        StartCoroutine(DelayStart());
    }
    
    private IEnumerator DelayStart()
    {
        // Waits one frame so the RectTransform has its laid-out size before rect is read.
        yield return null;

        RectTransform parent = GetComponent<RectTransform>();
        var grid = GetComponent<GridLayoutGroup>();
        
        if (col != 0 && row != 0)        // どちらも設定すると都度GRid表設定になる、一方が０ならInspector設定値優先
        {
            // A 400 by 300 rect with col 4 and row 3 gives 100 by 100 cells.
            grid.cellSize = new Vector2(parent.rect.width / col, parent.rect.height / row);
        }
        else if (row != 0)
        {
            grid.cellSize = new Vector2(grid.cellSize.x, parent.rect.height / row);
        }
        else if (col != 0)
        {
            grid.cellSize = new Vector2(parent.rect.width / col, grid.cellSize.y);
        }
    }
}
