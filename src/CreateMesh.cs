using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A small board of G.moverows by G.movecols hexagon cells in the middle of the play field, filled
/// from a LevelsMove board (game add type 2; MoveRotateControl is the turning one of add type 1).
/// Shots stick to it; groups of three pop and bubbles no longer linked to a hinge (Color15) fall.
/// Needs a MoveBubbleGrid on the same object.
/// </summary>
public class CreateMesh : MonoBehaviour
{
    public enum RemoveType
    {
        UnlinkRemoval = 0,
        GroupRemoval = 1,
    }

    public GameObject BallOfContain;
    public MoveBubbleGrid boxGrid;
    [HideInInspector]
    public Bubble checkBall;

    protected BubbleManager _manager;
    private Transform[,] _squares;
    private readonly bool[,] _visited = new bool[G.moverows, G.movecols];

    public Transform GetSquare(int row, int col)
    {
        return _squares[row, col];
    }

    public void Build(LevelDataMove data, BubbleManager manager)
    {
        _manager = manager;
        if (boxGrid == null)
        {
            boxGrid = GetComponent<MoveBubbleGrid>();
        }
        if (BallOfContain == null)
        {
            BallOfContain = new GameObject("BallOfContain");
            BallOfContain.transform.parent = transform;
            BallOfContain.transform.localPosition = Vector3.zero;
        }
        transform.rotation = Quaternion.identity;
        RoundedMoveLevel turn = GetComponent<RoundedMoveLevel>();
        if (turn)
        {
            turn.Reset();
        }
        Clear();
        if (_squares == null)
        {
            _squares = new Transform[G.moverows, G.movecols];
            for (int r = 0; r < G.moverows; r++)
            {
                for (int c = 0; c < G.movecols; c++)
                {
                    GameObject square = new GameObject("square" + r + "_" + c);
                    square.transform.parent = transform;
                    square.transform.localPosition = new Vector3((c - (G.movecols - 1) / 2f) * BubbleGrid.Diameter + (r % 2 - 0.5f) * G.radius,
                        ((G.moverows - 1) / 2f - r) * BubbleGrid.RowHeight, 0);
                    _squares[r, c] = square.transform;
                }
            }
        }
        for (int r = 0; r < G.moverows; r++)
        {
            for (int c = 0; c < G.movecols; c++)
            {
                if (data.data[r, c] != "-")
                {
                    Bubble bubble = manager.SpawnBubble((Bubble.Type)int.Parse(data.data[r, c]));
                    bubble.transform.parent = BallOfContain.transform;
                    bubble.transform.position = _squares[r, c].position;
                    bubble.row = r;
                    bubble.col = c;
                    boxGrid.Set(r, c, bubble);
                }
            }
        }
    }

    /// <summary>
    /// Releases every bubble of the board and empties it.
    /// </summary>
    public void Clear()
    {
        if (boxGrid == null)
        {
            return;
        }
        if (_squares != null)
        {
            for (int r = 0; r < G.moverows; r++)
            {
                for (int c = 0; c < G.movecols; c++)
                {
                    Bubble bubble = boxGrid.Get(r, c);
                    if (bubble)
                    {
                        bubble.Release();
                    }
                }
            }
        }
        boxGrid.ResetBox();
    }

    public int ColourCount
    {
        get
        {
            int count = 0;
            for (int r = 0; _squares != null && r < G.moverows; r++)
            {
                for (int c = 0; c < G.movecols; c++)
                {
                    Bubble bubble = boxGrid.Get(r, c);
                    if (bubble != null && bubble.IsColour)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }

    /// <summary>
    /// When a flying bubble at (x, y) touches a bubble of this board, gives it the nearest free cell
    /// next to that bubble (row, col) and returns true.
    /// </summary>
    public bool TryPark(Bubble shot, float x, float y, float epsilon)
    {
        if (_squares == null || !gameObject.activeSelf)
        {
            return false;
        }
        float reach = BubbleGrid.Diameter * epsilon;
        List<Index> near = new List<Index>();
        for (int r = 0; r < G.moverows; r++)
        {
            for (int c = 0; c < G.movecols; c++)
            {
                if (boxGrid.Get(r, c) == null || Distance(_squares[r, c].position, x, y) > reach)
                {
                    continue;
                }
                BubbleGrid.Neighbours(r, c, G.moverows, G.movecols, near);
                Index best = null;
                float bestDistance = float.MaxValue;
                foreach (Index n in near)
                {
                    float d = Distance(_squares[n.row, n.col].position, x, y);
                    if (boxGrid.Get(n.row, n.col) == null && d < bestDistance)
                    {
                        best = n;
                        bestDistance = d;
                    }
                }
                if (best != null)
                {
                    shot.row = best.row;
                    shot.col = best.col;
                    return true;
                }
            }
        }
        return false;
    }

    private static float Distance(Vector3 p, float x, float y)
    {
        return Vector3.Distance(p, new Vector3(x, y, p.z));
    }

    /// <summary>
    /// The shot checkBall has landed in its cell: pops its group of three or more, drops what is no
    /// longer linked, shakes or turns the board, and hands the result to BubbleManager.
    /// </summary>
    public void StopBubble()
    {
        Bubble ball = checkBall;
        checkBall = null;
        Vector3 at = ball.transform.position;
        List<Index> group = BubbleGrid.Flood(boxGrid.Get, _visited, new List<Index> { new Index(ball.row, ball.col) },
            b => b.type == ball.type && b.IsColour);
        int popped = 0;
        int dropped = 0;
        if (group.Count >= 3)
        {
            RemoveBubbles(group, RemoveType.GroupRemoval);
            popped = group.Count;
            List<Index> unlinked = GetUnlinkedRotate();
            dropped = unlinked.Count;
            RemoveBubbles(unlinked, RemoveType.UnlinkRemoval);
        }
        else
        {
            boxGrid.BullShakeRotate(new Index(ball.row, ball.col), _manager._boundRect);
        }
        RoundedMoveLevel turn = GetComponent<RoundedMoveLevel>();
        if (turn && CommonDataBubble.current_game_addType == 1)
        {
            turn.RotateMove(_manager.BouncePosition, at, _manager._boundRect, boxGrid);
        }
        _manager.ShotLanded(popped, dropped, at);
    }

    /// <summary>
    /// Bubbles not linked to a hinge bubble (Color15), or to the centre cell when there is no hinge.
    /// </summary>
    public List<Index> GetUnlinkedRotate()
    {
        List<Index> roots = new List<Index>();
        for (int r = 0; r < G.moverows; r++)
        {
            for (int c = 0; c < G.movecols; c++)
            {
                Bubble bubble = boxGrid.Get(r, c);
                if (bubble != null && bubble.type == Bubble.Type.Color15)
                {
                    roots.Add(new Index(r, c));
                }
            }
        }
        if (roots.Count == 0 && boxGrid.Get(G.moverows / 2, G.movecols / 2) != null)
        {
            roots.Add(new Index(G.moverows / 2, G.movecols / 2));
        }
        BubbleGrid.Flood(boxGrid.Get, _visited, roots, b => true);
        return BubbleGrid.NotVisited(boxGrid.Get, _visited);
    }

    public void RemoveBubbles(List<Index> indices, RemoveType type)
    {
        for (int i = 0; i < indices.Count; i++)
        {
            Bubble bubble = boxGrid.Get(indices[i]);
            if (bubble == null)
            {
                continue;
            }
            boxGrid.Remove(indices[i]);
            if (type == RemoveType.UnlinkRemoval)
            {
                bubble.transform.parent = null;
                bubble.Drop(2000f);
            }
            else
            {
                _manager.createEffect(G.effect_boom2, bubble.transform.position);
                bubble.BeginRemove(0.05f * i, _manager.boom0);
            }
        }
    }

    /// <summary>
    /// Whether a bubble of this board at position overlaps a bubble of the main board.
    /// </summary>
    public bool IsCollidingOthers(Vector3 position, float epsilon)
    {
        return _manager != null && _manager.HitsGrid(position.x, position.y, epsilon) != null;
    }
}
