/*
 * Runs the bubble shooter from level load to verdict. LoadNextLevel clears every board, reads the
 * level text into the main grid and the CommonDataBubble statics, optionally builds one moving
 * board, and loads the shooter and waiting bubble. UpdateTouch aims from the pointer, drawing the
 * dots with lineOfBull, and calls Fire on release. IsFinalParkingIndex then advances the flying
 * shot until it stops; a stop on the main grid leads to ParkBubble, which pops a same-colour
 * group, drops what hangs free and hands over to ShotLanded for score and the next shooter.
 * WinOrLose reads the shared flags (_fired, _pressedOut, iswinorlose) and the counts on all boards
 * to end the level once no shot is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The play of the bubble shooter: levels, aiming and shots, parking, popping and dropping, and the end.
/// A level is the text Resources/bubblelevel{n}: "key values" lines, namely type (game type: 0 shots,
/// 1 timer, 6 pressing board), add (board of LevelsMove file leveldataadd{n}: 1 turning, 2 fixed),
/// shots, queue (types of the first shots), time (seconds), target (bubbles to clear in the timer
/// mode), stars (scores of 1, 2 and 3 stars); then "grid" and a line per row, a token per cell
/// ("-" empty, else the Bubble.Type number).
/// </summary>
public partial class BubbleManager
{
    /// <summary>
    /// Same spacing as the grid, so every distance here is measured in the cell size that CellLocal
    /// uses.
    /// </summary>
    private const float Diameter = BubbleGrid.Diameter;

    /// <summary>
    /// Bubble types from the level's queue line, taken front first by NextShotType; emptied at each
    /// load.
    /// </summary>
    private readonly List<Bubble.Type> _shotQueue = new List<Bubble.Type>();
    private readonly int[] _starScores = new int[3];
    private int _levelTime;
    /// <summary>
    /// Top-centre of the board, recorded on the first initTopNum only, so each new level puts
    /// ball_parent back where it started, whatever moved it during play.
    /// </summary>
    private Vector3 _gridOrigin;
    private bool _gridOriginSet;
    /// <summary>
    /// True from a press that starts above the shooter until the button is released; UpdateTouch
    /// only aims while it is set.
    /// </summary>
    private bool _touching;
    /// <summary>
    /// Set by UpdateUnderpressure when the board reaches the press line; WinOrLose turns it into a
    /// loss.
    /// </summary>
    private bool _pressedOut;
    private AudioSource _audio;

    void playBgAndMusic()
    {
        // Also caches the AudioSource that PlaySound uses, so PlaySound stays silent until this
        // method has run.
        _audio = GetComponent<AudioSource>();
        if (_audio && gamebgclip1)
        {
            _audio.clip = gamebgclip1;
            _audio.loop = true;
            _audio.Play();
        }
    }

    private void PlaySound(AudioClip clip)
    {
        if (_audio && clip)
        {
            _audio.PlayOneShot(clip);
        }
    }

    void LoadNextLevel()
    {
        // Clearing comes first so pooled bubbles from the last level go back before this level
        // spawns its own.
        ClearBoards();
        initData();
        planwin.SetActive(false);
        planlose.SetActive(false);
        int level = CommonDataBubble.level_number;
        TextAsset text = Resources.Load("bubblelevel" + level, typeof(TextAsset)) as TextAsset;
        if (text == null)
        {
            Debug.LogWarning("[Bubbles] level " + level + " not found");
            return;
        }
        // row stays -1 while header lines are read; the "grid" line sets it to 0, and from then on
        // every non-empty line is one board row.
        int type = 0, add = 0, shots = 0, row = -1;
        _shotQueue.Clear();
        _levelTime = 0;
        Target_quantity = 0;
        using (FastStringReader reader = new FastStringReader(text.text))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Splits on spaces and tabs with empty tokens dropped, so blank lines yield no
                // tokens and are skipped.
                string[] t = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0)
                {
                    continue;
                }
                if (row >= 0)
                {
                    // Tokens past G.cols and rows past G.rows are ignored. For example, the row
                    // line "1 - 3" puts a Color1 bubble in column 0, nothing in column 1 and a
                    // Color3 bubble in column 2.
                    for (int col = 0; col < t.Length && col < G.cols && row < G.rows; col++)
                    {
                        if (t[col] != "-")
                        {
                            PlaceBubble(SpawnBubble((Bubble.Type)int.Parse(t[col])), row, col);
                        }
                    }
                    row++;
                    continue;
                }
                // The second token is the value, 0 when absent; a token that is not a number makes
                // int.Parse throw. Unknown keys fall through the switch and are ignored.
                int value = t.Length > 1 ? int.Parse(t[1]) : 0;
                switch (t[0])
                {
                    case "type": type = value; break;
                    case "add": add = value; break;
                    case "shots": shots = value; break;
                    case "time": _levelTime = value; break;
                    case "target": Target_quantity = value; break;
                    case "grid": row = 0; break;
                    case "queue":
                        for (int i = 1; i < t.Length; i++)
                        {
                            _shotQueue.Add((Bubble.Type)int.Parse(t[i]));
                        }
                        break;
                    case "stars":
                        // For example "stars 100 300 600" sets the scores needed for one, two and
                        // three stars; missing tokens leave those entries unchanged.
                        for (int i = 0; i < 3 && i + 1 < t.Length; i++)
                        {
                            _starScores[i] = int.Parse(t[i + 1]);
                        }
                        break;
                }
            }
        }
        CommonDataBubble.current_game_type = type;
        CommonDataBubble.current_game_addType = add;
        CommonDataBubble.current_bull_number = shots;
        CommonDataBubble.current_game_time = _levelTime;
        // The counter label shows seconds in the timer mode and shots in every other mode.
        ShootBallNumber.text = (type == 1 ? _levelTime : shots).ToString();
        // add 1 builds the first board of MoveControlList (the turning one) and add 2 builds
        // createMesh; only the first entry of the LevelsMove data is used, and moveModeAlive is
        // set only for the turning board.
        if (add != 0)
        {
            LevelsMove boards = new LevelsMove();
            boards.LoadLevelData(level);
            LevelDataMove data = boards.GetLevel(0);
            CreateMesh board = add == 1 ? MoveControlList[0] : createMesh;
            if (data != null && board)
            {
                indexMoveList = 0;
                board.gameObject.SetActive(true);
                board.Build(data, this);
                CommonDataBubble.moveModeAlive = add == 1;
            }
        }
        LoadShooterBubble();
        gamecanstar = true;
        // The count adds the coloured bubbles on the moving boards to those of the main grid.
        Debug.Log("[Bubbles] level " + level + ": " + (_grid.Count + BoardColours()) + " bubbles, "
            + (type == 1 ? _levelTime + " s" : shots + " shots"));
    }

    /// <summary>
    /// Win panel button: the next level (after the last one, the first again).
    /// </summary>
    public void OnNextLevel()
    {
        // Wraps after the last level: with a maximum of 10, level 10 gives 1 and level 4 gives 5.
        CommonDataBubble.level_number = CommonDataBubble.level_number % G.GameMaxLevel + 1;
        LoadNextLevel();
    }

    /// <summary>
    /// Lose panel button: the same level again.
    /// </summary>
    public void OnRetry()
    {
        LoadNextLevel();
    }

    /// <summary>
    /// Button on the waiting bubble: it changes places with the one in the shooter.
    /// </summary>
    public void ExchangeBubble()
    {
        // No swap while a shot is flying, after the verdict, or unless both bubbles exist.
        if (_fired || iswinorlose || _shooter == null || _next == null)
        {
            return;
        }
        Bubble shooter = _shooter;
        _shooter = _next;
        _next = shooter;
        // Only the two positions are swapped, so the waiting slot two diameters left of the
        // shooter stays where it was.
        Vector3 waiting = _shooter.transform.position;
        _shooter.transform.position = GetShooterPosition();
        _next.transform.position = waiting;
        PlaySound(exchange);
        Singleton<GameDataManager>.Instance.AddCount("Exchange");
        Singleton<PushUserData>.Instance.ClickExchangeButton();
    }

    private void ClearBoards()
    {
        for (int r = 0; r < G.rows; r++)
        {
            for (int c = 0; c < G.cols; c++)
            {
                Bubble bubble = _grid.Get(r, c);
                if (bubble)
                {
                    bubble.Release();
                }
                _grid.Remove(r, c);
            }
        }
        // Either bubble may be null; the check skips it.
        foreach (Bubble bubble in new[] { _shooter, _next })
        {
            if (bubble)
            {
                bubble.Release();
            }
        }
        _shooter = null;
        _next = null;
        RemoveHitEffect();
        foreach (CreateMesh board in MoveControlList)
        {
            board.Clear();
            board.gameObject.SetActive(false);
        }
        if (createMesh)
        {
            createMesh.Clear();
            createMesh.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Coloured bubbles still on the moving boards; createMesh is left out of the count when it is
    /// a MoveRotateControl.
    /// </summary>
    private int BoardColours()
    {
        int count = 0;
        foreach (CreateMesh board in MoveControlList)
        {
            count += board.ColourCount;
        }
        return count + (createMesh && !(createMesh is MoveRotateControl) ? createMesh.ColourCount : 0);
    }

    internal Bubble SpawnBubble(Bubble.Type type)
    {
        // Taken from the pool's "bubble" prefab; Setup clears old tweens, scale and collision
        // flags from its last use.
        Bubble bubble = ballPool.Spawn("bubble").GetComponent<Bubble>();
        bubble.Setup(type, SpriteOf(type));
        return bubble;
    }

    private Sprite SpriteOf(Bubble.Type type)
    {
        Sprite[] colours = { _bubble_1, _bubble_2, _bubble_3, _bubble_4, _bubble_5, _bubble_6, _bubble_7, _bubble_8 };
        // Types 1 to 8 index the eight sprites: Color3 gives index 2 and so _bubble_3, while
        // Color15 gives 14, outside the array, and so a null sprite.
        int i = (int)type - 1;
        return i >= 0 && i < colours.Length ? colours[i] : null;
    }

    private void PlaceBubble(Bubble bubble, int row, int col)
    {
        // The bubble's own row and col and the grid entry are set together; ParkBubble and the
        // floods read the grid, Bubble keeps the copy.
        bubble.transform.parent = ball_parent.transform;
        bubble.transform.localPosition = BubbleGrid.CellLocal(row, col);
        bubble.row = row;
        bubble.col = col;
        _grid.Set(row, col, bubble);
    }

    /// <summary>
    /// The next shot's type: the level's queue first, then a colour still on the boards.
    /// </summary>
    private Bubble.Type NextShotType()
    {
        if (_shotQueue.Count > 0)
        {
            Bubble.Type queued = _shotQueue[0];
            _shotQueue.RemoveAt(0);
            return queued;
        }
        // Each colour of the main grid is listed once; active turning boards add their types on
        // top, so a colour found on both is listed twice and drawn more often. With no colour
        // left, Color1 is returned.
        List<Bubble.Type> colours = new List<Bubble.Type>();
        for (int r = 0; r < G.rows; r++)
        {
            for (int c = 0; c < G.cols; c++)
            {
                Bubble bubble = _grid.Get(r, c);
                if (bubble != null && bubble.IsColour && !colours.Contains(bubble.type))
                {
                    colours.Add(bubble.type);
                }
            }
        }
        foreach (CreateMesh board in MoveControlList)
        {
            if (CommonDataBubble.current_game_addType == 1 && board.gameObject.activeSelf)
            {
                colours.AddRange(board.boxGrid.GetAllUniqueTypes());
            }
        }
        return colours.Count > 0 ? colours[UnityEngine.Random.Range(0, colours.Count)] : Bubble.Type.Color1;
    }

    void LoadShooterBubble()
    {
        // Cleared before the verdict check so that no shot counts as in flight after the level has
        // ended.
        _firedJudge = false;
        if (iswinorlose)
        {
            return;
        }
        // Only when there is no waiting bubble, as after a load: then two types are drawn in a
        // row, so the first queued type becomes the first shot and the second waits.
        if (_next == null)
        {
            _next = SpawnBubble(NextShotType());
        }
        _shooter = _next;
        _shooter.transform.parent = shoot_point.transform.parent;
        _shooter.transform.position = GetShooterPosition();
        _next = SpawnBubble(NextShotType());
        _next.transform.parent = shoot_point.transform.parent;
        Vector3 p = GetShooterPosition();
        // The waiting bubble sits two diameters left of the shooter at the same height.
        _next.transform.position = new Vector3(p.x - 2 * Diameter, p.y, p.z);
    }

    Vector3 GetShooterPosition()
    {
        return shoot_point.transform.position;
    }

    /// <summary>
    /// Puts the board back at its top and sets the play field bounds for a new level.
    /// </summary>
    void initTopNum()
    {
        if (!_gridOriginSet)
        {
            _gridOrigin = ball_parent.transform.position;
            _gridOriginSet = true;
        }
        ball_parent.transform.position = _gridOrigin;
        // Odd rows shift right by a radius, so the board is cols diameters plus one radius wide:
        // with 10 columns of diameter 1 it is 10.5 wide and the walls lie 5.25 either side of the
        // origin.
        float half = (G.cols * Diameter + G.radius) / 2f;
        _boundRect = new LBRect { left = _gridOrigin.x - half, right = _gridOrigin.x + half, top = _gridOrigin.y };
        _pressedOut = false;
        _touching = false;
        if (redLine)
        {
            redLine.SetActive(false);
        }
    }

    /// <summary>
    /// Aims from the shooter toward the pointer while it is held (the aim dots) and fires on release.
    /// </summary>
    void UpdateTouch()
    {
        // No aiming without a shooter, during a flight, or, outside the timer mode, with no shots
        // left.
        if (_shooter == null || _fired || (CommonDataBubble.current_game_type != 1 && CommonDataBubble.current_bull_number <= 0))
        {
            return;
        }
        Vector3 p = Input.mousePosition;
        // A press counts only when it starts above the shooter's screen height, so presses lower
        // on the screen never aim.
        if (Input.GetMouseButtonDown(0) && p.y > shoot_point_move.y)
        {
            _touching = true;
        }
        if (!_touching)
        {
            return;
        }
        // Degrees from the shooter to the pointer. Below -90 (down and left) becomes 180 and then
        // 170; straight right gives 0 and down-right gives, say, -60, both clamped to 10, so a
        // shot always goes upward.
        float angle = (float)(Math.Atan2(p.y - shoot_point_move.y, p.x - shoot_point_move.x) * 180 / Math.PI);
        _shootingAngle = Mathf.Clamp(angle < -90 ? 180 : angle, 10f, 170f);
        isLineTouch = true;
        isCancleTouch = true;
        lineOfBull();
        // The shot leaves at the angle computed in this same frame, and the dots are hidden first.
        if (Input.GetMouseButtonUp(0))
        {
            _touching = false;
            isLineTouch = false;
            ClearLingArrayPoint();
            Fire();
        }
    }

    private void Fire()
    {
        // Unit direction from the angle: 90 degrees gives (0, 1), straight up.
        double rad = _shootingAngle * Math.PI / 180;
        _dx = (float)Math.Cos(rad);
        _dy = (float)Math.Sin(rad);
        BouncePosition = _shooter.transform.position;
        _fired = true;
        _firedJudge = true;
        ball_is_fire = true;
        costCoin = true;
        // The timer mode counts no shots; the others spend one here and update the label.
        if (CommonDataBubble.current_game_type != 1)
        {
            CommonDataBubble.current_bull_number--;
            ShootBallNumber.text = CommonDataBubble.current_bull_number.ToString();
        }
        // The shot effect rides on the shooter; RemoveHitEffect destroys it when the shot parks or
        // the boards are cleared.
        if (baiquan)
        {
            subEffect = Instantiate(baiquan);
            subEffect.transform.parent = _shooter.transform;
            subEffect.transform.localPosition = Vector3.zero;
        }
        PlaySound(shoot01);
        Singleton<GameDataManager>.Instance.AddCount("Shoot");
    }

    /// <summary>
    /// The aim line: up to linepoint_numner dots before the first wall (linearray), after it
    /// (linearray_middle) and after the second (linearray_end), up to the first bubble or the top.
    /// </summary>
    void lineOfBull()
    {
        // Hides all dots first, so the line is redrawn from scratch each frame and stays hidden
        // when not aiming.
        ClearLingArrayPoint();
        if (!isLineTouch || _boundRect == null)
        {
            return;
        }
        double rad = _shootingAngle * Math.PI / 180;
        float dx = (float)Math.Cos(rad), dy = (float)Math.Sin(rad);
        Vector3 s = GetShooterPosition();
        float x = s.x, y = s.y;
        int segment = 0, n = 0;
        while (segment < 3)
        {
            x += dx * Diameter;
            y += dy * Diameter;
            // Each wall bounce starts the next dot list with its count reset; a third bounce ends
            // the line.
            if (Bounce1D(ref x, ref dx))
            {
                segment++;
                n = 0;
            }
            // Stops at the top line, at a bubble within collisionEpsilon diameters, or when the
            // current list has linepoint_numner dots, so each list needs at least that many
            // entries.
            if (segment > 2 || y >= _boundRect.top - G.radius || HitsGrid(x, y, collisionEpsilon) != null || n >= linepoint_numner)
            {
                break;
            }
            List<GameObject> dots = segment == 0 ? linearray : segment == 1 ? linearray_middle : linearray_end;
            List<SpriteRenderer> renders = segment == 0 ? linearray_render : segment == 1 ? linearray_mRender : linearray_eRender;
            dots[n].transform.position = new Vector3(x, y, s.z);
            renders[n].enabled = true;
            n++;
        }
    }

    void ClearLingArrayPoint()
    {
        foreach (List<SpriteRenderer> renders in new[] { linearray_render, linearray_mRender, linearray_eRender })
        {
            foreach (SpriteRenderer render in renders)
            {
                render.enabled = false;
            }
        }
    }

    /// <summary>
    /// Reflects x off a side wall; true when it bounced.
    /// </summary>
    private bool Bounce1D(ref float x, ref float dx)
    {
        // The walls are inset by a radius so that the bubble's edge, not its centre, meets them.
        float left = _boundRect.left + G.radius, right = _boundRect.right - G.radius;
        if (x < left || x > right)
        {
            float wall = x < left ? left : right;
            // Mirrors the overshoot back inside: with the left wall at -5, x = -5.3 becomes -4.7
            // and the direction turns to the right.
            x = 2 * wall - x;
            dx = -dx;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The occupied cell of the main board that a bubble at (x, y) touches, or null.
    /// </summary>
    internal Index HitsGrid(float x, float y, float epsilon)
    {
        // Uses the board's current position so that a moved or pressed board is followed. The scan
        // runs in row order and returns the first touching cell, not the nearest one.
        Vector3 origin = ball_parent.transform.position;
        // epsilon scales the reach: 1 means centres within one diameter.
        float reach = Diameter * epsilon;
        for (int r = 0; r < G.rows; r++)
        {
            for (int c = 0; c < G.cols; c++)
            {
                if (_grid.Get(r, c) == null)
                {
                    continue;
                }
                Vector3 p = BubbleGrid.CellLocal(r, c);
                float ex = origin.x + p.x - x, ey = origin.y + p.y - y;
                if (ex * ex + ey * ey < reach * reach)
                {
                    return new Index(r, c);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Moves a flying bubble one step of speed units in sub-steps of half a radius: bounces it off the
    /// side walls, and stops it (final) in the free cell next to the bubble it touches, at the top
    /// row, or on a moving board (AddCollider). sound plays the rebound clip at each bounce.
    /// </summary>
    ParkingStateInfo IsFinalParkingIndex(float speed, float epsilon, float x, float y, float dx, float dy, bool sound)
    {
        ParkingStateInfo psi = new ParkingStateInfo();
        AddCollider = false;
        // Sub-steps of half a radius keep a fast shot from passing through a bubble: a speed of 2
        // with a radius of 0.5 gives 8 sub-steps of 0.25.
        int steps = (int)Math.Ceiling(speed / (G.radius / 2f));
        for (int s = 0; s < steps && !psi.final; s++)
        {
            x += dx * speed / steps;
            y += dy * speed / steps;
            if (Bounce1D(ref x, ref dx))
            {
                BouncePosition = new Vector3(x, y, 0);
                haveBounce = true;
                if (sound)
                {
                    PlaySound(reboundClip);
                }
            }
            Index hit = HitsGrid(x, y, epsilon);
            // Reaching the top line also stops the shot even with nothing hit, and then it parks
            // in the top row.
            if (hit != null || y >= _boundRect.top - G.radius)
            {
                // The position is snapped to the chosen cell's centre, so the returned x and y are
                // where ParkBubble will place the bubble.
                park_index = NearestFreeCell(x, y, hit);
                Vector3 p = BubbleGrid.CellLocal(park_index.row, park_index.col);
                x = ball_parent.transform.position.x + p.x;
                y = ball_parent.transform.position.y + p.y;
                psi.final = true;
            }
            // Moving boards are tried only when the main grid has not stopped the shot;
            // indexMoveList records which board took it.
            for (int i = 0; i < MoveControlList.Count && !psi.final; i++)
            {
                if (CommonDataBubble.current_game_addType == 1 && MoveControlList[i].TryPark(_shooter, x, y, epsilon))
                {
                    indexMoveList = i;
                    psi.final = AddCollider = true;
                }
            }
            if (!psi.final && CommonDataBubble.current_game_addType == 2 && createMesh && createMesh.TryPark(_shooter, x, y, epsilon))
            {
                psi.final = AddCollider = true;
            }
        }
        // Returns the advanced position and direction, dx flipped by any bounce, so the next call
        // carries on from here.
        psi.x = x;
        psi.y = y;
        psi.dx = dx;
        psi.dy = dy;
        return psi;
    }

    /// <summary>
    /// The free cell nearest to (x, y): among the neighbours of the touched cell, else in the top row, else anywhere.
    /// </summary>
    private Index NearestFreeCell(float x, float y, Index hit)
    {
        Vector3 origin = ball_parent.transform.position;
        List<Index> cells = new List<Index>();
        if (hit != null)
        {
            BubbleGrid.Neighbours(hit.row, hit.col, G.rows, G.cols, cells);
        }
        else
        {
            for (int c = 0; c < G.cols; c++)
            {
                cells.Add(new Index(0, c));
            }
        }
        // Pass 0 looks at the touched cell's neighbours (or the top row); pass 1 at every cell. A
        // full board falls back to the bottom-left cell.
        for (int pass = 0; pass < 2; pass++)
        {
            Index best = null;
            float bestDistance = float.MaxValue;
            foreach (Index cell in cells)
            {
                Vector3 p = BubbleGrid.CellLocal(cell.row, cell.col);
                float ex = origin.x + p.x - x, ey = origin.y + p.y - y;
                if (_grid.Get(cell.row, cell.col) == null && ex * ex + ey * ey < bestDistance)
                {
                    best = cell;
                    bestDistance = ex * ex + ey * ey;
                }
            }
            if (best != null)
            {
                return best;
            }
            cells.Clear();
            for (int r = 0; r < G.rows; r++)
            {
                for (int c = 0; c < G.cols; c++)
                {
                    cells.Add(new Index(r, c));
                }
            }
        }
        return new Index(G.rows - 1, 0);
    }

    /// <summary>
    /// Snaps the shot into its cell, pops its group of three or more and drops what is no longer
    /// linked to the top row.
    /// </summary>
    void ParkBubble(Vector3 position)
    {
        Bubble ball = _shooter;
        RemoveHitEffect();
        PlaceBubble(ball, park_index.row, park_index.col);
        PlaySound(stickClip);
        // The shot's cell is the root, so it is always in the group; neighbours join only with the
        // same colour, so special bubbles never pop. For example, a Color2 shot touching two
        // linked Color2 bubbles makes a group of 3.
        List<Index> group = BubbleGrid.Flood(_grid.Get, _visited, new List<Index> { park_index },
            b => b.type == ball.type && b.IsColour);
        int popped = 0, dropped = 0;
        if (group.Count >= 3)
        {
            // The cells are emptied at once, so the next flood and later counts already treat them
            // as gone, while the shrinking is staggered by 0.05 seconds a bubble.
            for (int i = 0; i < group.Count; i++)
            {
                Bubble bubble = _grid.Get(group[i].row, group[i].col);
                _grid.Remove(group[i].row, group[i].col);
                createEffect(G.effect_boom2, bubble.transform.position);
                bubble.BeginRemove(0.05f * i, boom0);
            }
            popped = group.Count;
            // Everything that no flood from the occupied top-row cells reaches hangs free and
            // drops. This runs only after a pop; a shot that pops nothing drops nothing.
            List<Index> roots = new List<Index>();
            for (int c = 0; c < G.cols; c++)
            {
                if (_grid.Get(0, c) != null)
                {
                    roots.Add(new Index(0, c));
                }
            }
            BubbleGrid.Flood(_grid.Get, _visited, roots, b => true);
            foreach (Index cell in BubbleGrid.NotVisited(_grid.Get, _visited))
            {
                Bubble bubble = _grid.Get(cell.row, cell.col);
                _grid.Remove(cell.row, cell.col);
                // Unparented so that a moving board no longer carries it during its 2000-unit
                // fall.
                bubble.transform.parent = null;
                bubble.Drop(2000f);
                dropped++;
            }
        }
        ShotLanded(popped, dropped, position);
    }

    /// <summary>
    /// After a shot has landed: score (10 a popped bubble, 20 a dropped one, more in a combo), the
    /// popped score shown where it happened, the labels, and the next shooter.
    /// </summary>
    internal void ShotLanded(int popped, int dropped, Vector3 at)
    {
        _shooter = null;
        // Clearing _fired lets WinOrLose decide again, and the shot's result is already counted.
        _fired = false;
        int gain = 0;
        if (popped > 0)
        {
            CommonDataBubble.Combo_number++;
            // Four popped and two dropped on the third combo in a row give 40 + 40 + 20 = 100.
            gain = popped * 10 + dropped * 20 + (CommonDataBubble.Combo_number - 1) * 10;
            Target_current_number += popped + dropped;
            PlaySound(destroyGroupClip);
            if (fraction)
            {
                GameObject shown = Instantiate(fraction, at, Quaternion.identity) as GameObject;
                shown.GetComponent<FractionScript>().setNumber(gain);
                onScreenParticles.Add(shown);
            }
            if (CommonDataBubble.Combo_number >= 2)
            {
                Singleton<GameDataManager>.Instance.AddCount("Batter");
            }
        }
        else
        {
            // A shot that pops nothing ends the combo.
            CommonDataBubble.Combo_number = 0;
        }
        rewardChangeScri.setValue(CommonDataBubble.Combo_number);
        CommonDataBubble.current_Fraction += gain;
        levelScore.text = ((int)CommonDataBubble.current_Fraction).ToString();
        Debug.Log("[Bubbles] " + (popped > 0 ? "pop " + popped + (dropped > 0 ? ", drop " + dropped : "") + ": +" + gain : "stuck")
            + ", score " + levelScore.text + ", " + (_grid.Count + BoardColours()) + " left");
        LoadShooterBubble();
    }

    void RemoveHitEffect()
    {
        if (subEffect)
        {
            Destroy(subEffect);
        }
        subEffect = null;
    }

    /// <summary>
    /// Game type 6: after each press of the board, lose when its lowest bubble reaches the press line.
    /// </summary>
    void UpdateUnderpressure()
    {
        // Lowest world height of any bubble on the main grid; an empty grid leaves MaxValue and
        // returns.
        float lowest = float.MaxValue;
        for (int r = 0; r < G.rows; r++)
        {
            for (int c = 0; c < G.cols; c++)
            {
                if (_grid.Get(r, c) != null)
                {
                    lowest = Math.Min(lowest, _grid.Get(r, c).transform.position.y);
                }
            }
        }
        if (underPressTrans == null || lowest == float.MaxValue)
        {
            return;
        }
        // Distance from the lowest bubble's lower edge to the press line: the red line shows
        // within two diameters, and zero or less sets the loss.
        float gap = lowest - G.radius - underPressTrans.position.y;
        if (redLine)
        {
            redLine.SetActive(gap < 2 * Diameter);
        }
        if (gap <= 0)
        {
            _pressedOut = true;
        }
    }

    /// <summary>
    /// Polled by Update: wins when the boards are cleared (or, in the timer mode 1, the target count
    /// of bubbles is reached); loses when the shots or the time run out or the pressed board reaches the line.
    /// </summary>
    void WinOrLose(float deltaTime)
    {
        if (iswinorlose)
        {
            return;
        }
        // Computed before the timer update and the flight check.
        bool cleared = _grid.Count + BoardColours() == 0;
        if (CommonDataBubble.current_game_type == 1)
        {
            Target_current_time += deltaTime;
            // The clock runs during flights too; the label rounds up, so 60 seconds with 12.3
            // elapsed shows 48.
            CommonDataBubble.current_game_time = Math.Max(0, (int)Math.Ceiling(_levelTime - Target_current_time));
            ShootBallNumber.text = CommonDataBubble.current_game_time.ToString();
        }
        // No verdict while a shot flies, so the last shot's pops and drops count before the end.
        if (_fired)
        {
            return;
        }
        // A win is checked first, so clearing the board with the last shot or at the last second
        // still wins.
        if (cleared || (CommonDataBubble.current_game_type == 1 && Target_quantity > 0 && Target_current_number >= Target_quantity))
        {
            Win();
        }
        else if (CommonDataBubble.current_game_type == 1 ? Target_current_time >= _levelTime
            : _pressedOut || CommonDataBubble.current_bull_number <= 0)
        {
            Lose(_pressedOut ? "the board reached the line" : CommonDataBubble.current_game_type == 1 ? "time is up" : "no shots left");
        }
    }

    private void EndGame()
    {
        iswinorlose = true;
        CommonDataBubble.game_is_end = true;
        costCoin = false;
        _touching = false;
        ClearLingArrayPoint();
    }

    private void Win()
    {
        EndGame();
        int level = CommonDataBubble.level_number;
        int score = (int)CommonDataBubble.current_Fraction;
        // One star for each threshold reached, at least one on a win: thresholds 100, 300 and 600
        // with a score of 350 give two stars.
        int stars = 0;
        foreach (int needed in _starScores)
        {
            stars += score >= needed ? 1 : 0;
        }
        stars = Math.Max(1, stars);
        CommonDataBubble.current_game_star = stars;
        // max_Fraction keeps the best score seen so far.
        CommonDataBubble.max_Fraction = Math.Max(CommonDataBubble.max_Fraction, score);
        for (int i = 1; i <= 3; i++)
        {
            setStarImage(i, i <= stars);
        }
        WinLabelscore.text = score.ToString();
        planwin.SetActive(true);
        PlaySound(win);
        Debug.Log("[Bubbles] level " + level + " won: score " + score + ", " + stars + " stars");
        Singleton<GameDataManager>.Instance.SaveLevel(level, stars);
        PushUserData push = Singleton<PushUserData>.Instance;
        push.PushLevelMessage(level);
        push.PushStarMessage(stars);
        push.PushLevelStarMessage();
        push.ShootBubbles();
        push.RewardBubbles();
        push.Leaderboards();
    }

    private void Lose(string reason)
    {
        EndGame();
        planlose.SetActive(true);
        PlaySound(faild);
        Debug.Log("[Bubbles] level " + CommonDataBubble.level_number + " lost: " + reason);
    }

    /// <summary>
    /// Shows an effect (ParticleExamples[effectIndex]) at a point; CheckForDeletedParticles removes it.
    /// </summary>
    public void createEffect(int effectIndex, Vector3 position)
    {
        if (ParticleExamples == null || effectIndex < 0 || effectIndex >= ParticleExamples.Length || !ParticleExamples[effectIndex])
        {
            return;
        }
        onScreenParticles.Add(Instantiate(ParticleExamples[effectIndex], position, Quaternion.identity) as GameObject);
    }

    /// <summary>
    /// Each effectSeconds, destroys the effects shown before the previous tick (so each lasts 1 to 2 of them).
    /// </summary>
    IEnumerator CheckForDeletedParticles()
    {
        // Two lists: effects created during a wait go to onScreenParticles and are only destroyed
        // after the next wait, while old holds those from before it.
        List<GameObject> old = new List<GameObject>();
        while (true)
        {
            old.AddRange(onScreenParticles);
            onScreenParticles.Clear();
            yield return effectSeconds;
            foreach (GameObject effect in old)
            {
                if (effect)
                {
                    Destroy(effect);
                }
            }
            old.Clear();
        }
    }
}
