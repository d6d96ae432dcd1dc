// Stand-in for NGUI's UIGrid (Tasharen): lays out its active children in a row or a column of fixed cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    void Start()
    {
        Reposition();
    }

    /// <summary>Active child i goes to cell i of one row (Horizontal) or one column (Vertical), from the top left.</summary>
    public void Reposition()
    {
        bool across = arrangement == Arrangement.Horizontal;
        int i = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(across ? i * cellWidth : 0f, across ? 0f : -i * cellHeight, t.localPosition.z);
            i++;
        }
    }
}
