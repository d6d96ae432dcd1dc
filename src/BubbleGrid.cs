using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bubbles of the main board, G.rows by G.cols cells in rows of hexagons: odd rows sit half a
/// bubble to the right. Also the cell geometry and flood fill shared with the moving boards.
/// </summary>
public class BubbleGrid : MonoBehaviour
{
    public const float Diameter = G.radius * 2f;
    public const float RowHeight = Diameter * 0.866f;

    private readonly Bubble[,] _cells = new Bubble[G.rows, G.cols];

    public Bubble Get(int row, int col)
    {
        return Valid(row, col, G.rows, G.cols) ? _cells[row, col] : null;
    }

    public void Set(int row, int col, Bubble bubble)
    {
        _cells[row, col] = bubble;
    }

    public void Remove(int row, int col)
    {
        _cells[row, col] = null;
    }

    public int Count
    {
        get
        {
            int count = 0;
            foreach (Bubble bubble in _cells)
            {
                if (bubble != null)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public static bool Valid(int row, int col, int rows, int cols)
    {
        return row >= 0 && row < rows && col >= 0 && col < cols;
    }

    /// <summary>
    /// Centre of a cell of the main board relative to the board's top-centre point.
    /// </summary>
    public static Vector3 CellLocal(int row, int col)
    {
        float left = -(G.cols * Diameter + G.radius) / 2f;
        return new Vector3(left + G.radius + col * Diameter + (row % 2) * G.radius, -G.radius - row * RowHeight, 0);
    }

    public static void Neighbours(int row, int col, int rows, int cols, List<Index> result)
    {
        result.Clear();
        int shift = row % 2 == 0 ? -1 : 0;
        int[,] steps = { { 0, -1 }, { 0, 1 }, { -1, shift }, { -1, shift + 1 }, { 1, shift }, { 1, shift + 1 } };
        for (int i = 0; i < 6; i++)
        {
            int r = row + steps[i, 0];
            int c = col + steps[i, 1];
            if (Valid(r, c, rows, cols))
            {
                result.Add(new Index(r, c));
            }
        }
    }

    /// <summary>
    /// Cells reachable from the roots through occupied neighbours that accept() lets in; marks them in visited.
    /// </summary>
    public static List<Index> Flood(Func<int, int, Bubble> get, bool[,] visited, List<Index> roots, Func<Bubble, bool> accept)
    {
        int rows = visited.GetLength(0);
        int cols = visited.GetLength(1);
        Array.Clear(visited, 0, visited.Length);
        List<Index> found = new List<Index>();
        List<Index> near = new List<Index>();
        Queue<Index> open = new Queue<Index>();
        foreach (Index root in roots)
        {
            visited[root.row, root.col] = true;
            open.Enqueue(root);
        }
        while (open.Count > 0)
        {
            Index cell = open.Dequeue();
            found.Add(cell);
            Neighbours(cell.row, cell.col, rows, cols, near);
            foreach (Index n in near)
            {
                Bubble bubble = get(n.row, n.col);
                if (!visited[n.row, n.col] && bubble != null && accept(bubble))
                {
                    visited[n.row, n.col] = true;
                    open.Enqueue(n);
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Occupied cells that a flood from the roots did not reach (call Flood first with the same visited).
    /// </summary>
    public static List<Index> NotVisited(Func<int, int, Bubble> get, bool[,] visited)
    {
        List<Index> result = new List<Index>();
        for (int r = 0; r < visited.GetLength(0); r++)
        {
            for (int c = 0; c < visited.GetLength(1); c++)
            {
                if (!visited[r, c] && get(r, c) != null)
                {
                    result.Add(new Index(r, c));
                }
            }
        }
        return result;
    }
}
