// Stand-in for NGUI's UIWidgetContainer, UIGrid and UITable (plain, for running the game's scripts without the engine).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the widget containers (grid, table, button, toggle).</summary>
public class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>
/// Lays out its active children, in sibling order, in cells of cellWidth x cellHeight: one row
/// left to right, the first child at (0, 0). Reposition runs at Start and when called.
/// </summary>
public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    // Children per row; 0 keeps them all on one row.
    private int mMaxPerLine = 0;

    protected virtual void Start()
    {
        Reposition();
    }

    /// <summary>The active children in sibling order.</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        var t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            var child = t.GetChild(i);
            if (child != null && child.gameObject.activeSelf) list.Add(child);
        }
        return list;
    }

    public void Reposition()
    {
        var list = GetChildList();
        for (int i = 0; i < list.Count; ++i)
        {
            int x = mMaxPerLine > 0 ? i % mMaxPerLine : i;
            int y = mMaxPerLine > 0 ? i / mMaxPerLine : 0;
            var child = list[i];
            child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
        }
    }
}

/// <summary>
/// Lays out its active children, in sibling order, in a table of the given number of columns
/// (0: one row), left to right and downward. Each child takes the size of the widgets under it;
/// each column is as wide as its widest child and each row as tall as its tallest. The first
/// child's top-left corner is at (0, 0). tableWidth and tableHeight give the size laid out.
/// </summary>
public class UITable : UIWidgetContainer
{
    public int columns = 0;

    private float mTableWidth;
    private float mTableHeight;

    public float tableWidth => mTableWidth;

    public float tableHeight => mTableHeight;

    protected virtual void Start()
    {
        Reposition();
    }

    public void Reposition()
    {
        var children = new List<Transform>();
        var t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            var child = t.GetChild(i);
            if (child != null && child.gameObject.activeSelf) children.Add(child);
        }

        var bounds = new Rect[children.Count];
        for (int i = 0; i < children.Count; ++i) bounds[i] = NGUIMath.WidgetRect(children[i], true);

        int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
        int rows = children.Count == 0 ? 0 : (children.Count + cols - 1) / cols;
        var colWidth = new float[cols];
        var rowHeight = new float[rows];
        for (int i = 0; i < children.Count; ++i)
        {
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].width);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].height);
        }

        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols; ++c)
            {
                int i = r * cols + c;
                if (i >= children.Count) break;
                var child = children[i];
                var b = bounds[i];
                // Puts the child's top-left corner (xMin, yMax) at (x, y).
                child.localPosition = new Vector3(x - b.xMin, y - b.yMax, child.localPosition.z);
                x += colWidth[c];
            }
            y -= rowHeight[r];
        }

        float w = 0f;
        foreach (var cw in colWidth) w += cw;
        mTableWidth = children.Count == 0 ? 0f : w;
        mTableHeight = -y;
    }
}
