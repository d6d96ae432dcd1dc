// Stand-in for NGUI's UIGrid (Tasharen): lays out its active children in rows or columns of fixed cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;

    void Start()
    {
        Reposition();
    }

    /// <summary>Cell i goes to column i % maxPerLine, row i / maxPerLine (Horizontal; swapped for Vertical), from the top left.</summary>
    public virtual void Reposition()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            if (t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            int col = arrangement == Arrangement.Horizontal ? along : across;
            int row = arrangement == Arrangement.Horizontal ? across : along;
            float z = list[i].localPosition.z;
            list[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, z);
        }
    }
}
