/*
 * Drives the bubble-shooter scene through EngineHost and reads back the manager's grid, labels and
 * panels. Play resets the host, builds the scene and signs out of Play games. It then steps twice
 * and, for any level but 1, loads that level through CommonDataBubble.level_number and OnRetry.
 * Shoot turns a grid cell into a screen point from ball_parent's position plus
 * BubbleGrid.CellLocal, taps it and runs the clock so the shot lands. Tests also read the
 * GameDataManager singleton and GooglePlayManager to check stars, level progress and what was
 * pushed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BubbleTests
{
    // The bubbles scene on one level (Resources/bubblelevel<n>.txt), signed out of Play games.
    static BubbleManager Play(int level)
    {
        // Reset first so each test starts from a fresh host rather than from what an earlier test
        // left.
        EngineHost.Reset();
        BubblesScene.Build();
        // Starting signed out makes the "nothing pushed" checks hold unless a test signs in
        // itself.
        GooglePlayConnection.HostSignOut();
        // Two frames are stepped so the scene's start-up has run before the controller is looked
        // up.
        EngineHost.Step();
        EngineHost.Step();
        BubbleManager m = GameObject.Find("Controller").GetComponent<BubbleManager>();
        // Level 1 is used as built; any other level is set in the shared level_number and loaded
        // by OnRetry, the same path a retry takes.
        if (level != 1)
        {
            CommonDataBubble.level_number = level;
            m.OnRetry();
        }
        return m;
    }

    static Vector3 CellWorld(BubbleManager m, int row, int col)
    {
        // Cells are placed relative to ball_parent, so the point stays right when that parent
        // moves, as on level 4.
        return m.ball_parent.transform.position + BubbleGrid.CellLocal(row, col);
    }

    // Taps at the screen point of a cell (aim and release), then lets the shot fly and land.
    static void Shoot(BubbleManager m, int row, int col, float seconds = 1.5f)
    {
        // Projecting through the main camera makes the tap land on the cell wherever ball_parent
        // currently sits.
        Vector3 p = Camera.main.WorldToScreenPoint(CellWorld(m, row, col));
        EngineHost.Tap(p.x, p.y);
        // The default 1.5 s lets the shot fly, settle and resolve pops or drops before the caller
        // asserts.
        EngineHost.Run(seconds);
    }

    static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    [Fact]
    public void LevelFromFileIsWonByTwoShotsWithStars()
    {
        // Level 1 holds 5 bubbles and 3 shots. Two shots at (0,2) clear the grid, and the win
        // panel shows a score of 90, which is 50 from the first shot (see
        // BubblesNoLongerLinkedToTheTopDrop) plus the second.
        BubbleManager m = Play(1);
        Assert.Equal(5, m._grid.Count);
        Assert.Equal("3", m.ShootBallNumber.text);
        Shoot(m, 0, 2);
        Shoot(m, 0, 2);
        Assert.Equal(0, m._grid.Count);
        Assert.True(Shown("Panelwin"));
        Assert.False(Shown("Panellose"));
        Assert.Equal("90", m.WinLabelscore.text);
        Assert.True(Shown("StarLeft") && Shown("StarMiddle") && Shown("StarRight"));
        // The win saves 3 stars for level 1 and level progress 1; with 2 of 3 shots used, 1
        // remains shown.
        Assert.Equal(3, Singleton<GameDataManager>.Instance.getLevelStar(1));
        Assert.Equal(1, Singleton<GameDataManager>.Instance.getLevelNumber());
        Assert.Equal("1", m.ShootBallNumber.text);
    }

    [Fact]
    public void GroupOfTwoStaysAndGroupOfThreePops()
    {
        // Level 2 starts with 4 bubbles. A shot at (0,1) beside a Color1 bubble makes a pair that
        // stays, so the count is 5 and the score 0. The shot at (0,2) then makes three and pops
        // them, leaving 3 bubbles and scoring 30, i.e. 10 per popped bubble.
        BubbleManager m = Play(2);
        Assert.Equal(4, m._grid.Count);
        Shoot(m, 0, 1);
        Assert.Equal(5, m._grid.Count);
        Assert.Equal(Bubble.Type.Color1, m._grid.Get(0, 1).type);
        Assert.Equal(Bubble.Type.Color1, m._grid.Get(0, 0).type);
        Assert.Equal("0", m.levelScore.text);
        Shoot(m, 0, 2);
        Assert.Equal(3, m._grid.Count);
        Assert.Null(m._grid.Get(0, 3));
        Assert.Equal("30", m.levelScore.text);
    }

    [Fact]
    public void BubblesNoLongerLinkedToTheTopDrop()
    {
        // (1,0) hangs from the cells the first shot pops. After 1.1 s it has left the grid and
        // fallen more than 100 units but is still active, and the floating fraction shows 50 as
        // two digit sprites.
        BubbleManager m = Play(1);
        Bubble hanging = m._grid.Get(1, 0);
        float y = hanging.transform.position.y;
        Shoot(m, 0, 2, 1.1f);
        Assert.Null(m._grid.Get(1, 0));
        Assert.True(hanging.transform.position.y < y - 100);
        FractionScript shown = GameObject.Find("fraction(Clone)").GetComponent<FractionScript>();
        Assert.Equal("digit5 digit0", shown.bullemanage02.sprite.name + " " + shown.bullemanage03.sprite.name);
        // One more second lets the fall finish, after which the dropped bubble is deactivated.
        EngineHost.Run(1f);
        Assert.False(hanging.gameObject.activeSelf);
        Assert.Equal(2, m._grid.Count);
        Assert.Equal("50", m.levelScore.text);
    }

    [Fact]
    public void ShotBouncesOffTheSideWall()
    {
        // The tap at (100, 300) fires leftward (_dx < 0). By 0.6 s _dx has turned positive after
        // hitting the left wall, and x keeps growing.
        BubbleManager m = Play(2);
        Bubble shot = m._shooter;
        EngineHost.Tap(100, 300);
        EngineHost.Run(0.2f);
        Assert.True(m._fired);
        Assert.True(m._dx < 0);
        EngineHost.Run(0.4f);
        Assert.True(m._dx > 0);
        float x = shot.transform.position.x;
        EngineHost.Run(0.1f);
        Assert.True(shot.transform.position.x > x);
        // The sampled centre stays at least G.radius inside _boundRect.left, with 0.01 of float
        // slack.
        Assert.True(x > m._boundRect.left + G.radius - 0.01f);
        EngineHost.Run(1.5f);
        // Once it lands, _fired clears and the grid holds level 2's 4 bubbles plus the shot.
        Assert.False(m._fired);
        Assert.Equal(5, m._grid.Count);
    }

    [Fact]
    public void ShotParksInTheTopRow()
    {
        // A shot at the empty top-row cell (0,6) becomes that cell's bubble, snapped to the cell
        // centre within 2 decimals, and a new shooter takes its place.
        BubbleManager m = Play(2);
        Bubble shot = m._shooter;
        Shoot(m, 0, 6);
        Assert.Same(shot, m._grid.Get(0, 6));
        Assert.Equal(CellWorld(m, 0, 6).y, shot.transform.position.y, 2);
        Assert.Equal(CellWorld(m, 0, 6).x, shot.transform.position.x, 2);
        Assert.NotSame(shot, m._shooter);
    }

    [Fact]
    public void LevelIsLostWhenTheShotsRunOut()
    {
        // Three shots at empty cells use up level 2's 3 shots without a pop. The lose panel shows
        // only after the third and no star is saved; OnRetry hides the panel and restores 3 shots.
        BubbleManager m = Play(2);
        Shoot(m, 0, 7);
        Shoot(m, 0, 8);
        Assert.False(Shown("Panellose"));
        Shoot(m, 0, 9);
        Assert.True(Shown("Panellose"));
        Assert.False(Shown("Panelwin"));
        Assert.Equal("0", m.ShootBallNumber.text);
        Assert.Equal(0, Singleton<GameDataManager>.Instance.getLevelStar(2));
        m.OnRetry();
        Assert.False(Shown("Panellose"));
        Assert.Equal("3", m.ShootBallNumber.text);
    }

    [Fact]
    public void TimerLevelIsWonByItsTargetOrLostWhenTimeIsUp()
    {
        // On level 5 ShootBallNumber counts seconds, 20 at start and 15 after 5 s. The shot at
        // (0,2) wins with one star while 4 bubbles remain. After OnRetry, passing 20 s loses with
        // 0 shown.
        BubbleManager m = Play(5);
        Assert.Equal("20", m.ShootBallNumber.text);
        EngineHost.Run(5f);
        Assert.Equal("15", m.ShootBallNumber.text);
        Shoot(m, 0, 2);
        Assert.True(Shown("Panelwin"));
        Assert.Equal(4, m._grid.Count);
        Assert.Equal(1, Singleton<GameDataManager>.Instance.getLevelStar(5));
        m.OnRetry();
        EngineHost.Run(20.2f);
        Assert.True(Shown("Panellose"));
        Assert.Equal("0", m.ShootBallNumber.text);
    }

    [Fact]
    public void MoveBubbleGridCountsTheTurningBoard()
    {
        // Level 3's turning board counts 7 bubbles with MaxRow 4. GetAllUniqueTypes reports 3
        // types without Color15, even though (2,3) holds a Color15 bubble. Bubbles sit at their
        // square's position.
        BubbleManager m = Play(3);
        MoveBubbleGrid grid = m.MoveControlList[0].boxGrid;
        Assert.Equal(7, grid.Count);
        Assert.Equal(4, grid.MaxRow);
        List<Bubble.Type> types = grid.GetAllUniqueTypes();
        Assert.Equal(3, types.Count);
        Assert.DoesNotContain(Bubble.Type.Color15, types);
        Assert.Equal(Bubble.Type.Color15, grid.Get(2, 3).type);
        Assert.Equal(m.MoveControlList[0].GetSquare(2, 3).position.y, grid.Get(2, 3).transform.position.y, 2);
    }

    [Fact]
    public void TurningBoardTakesTheShotAndTurns()
    {
        // Tapping 30 px left of square (4,3) sends the shot into the board. It becomes a Color2
        // bubble at (5,2), making 8, and the board's z angle ends between 330 and 350 degrees.
        BubbleManager m = Play(3);
        MoveRotateControl board = m.MoveControlList[0];
        Vector3 p = Camera.main.WorldToScreenPoint(board.GetSquare(4, 3).position);
        EngineHost.Tap(p.x - 30, p.y);
        EngineHost.Run(1.5f);
        Assert.Equal(Bubble.Type.Color2, board.boxGrid.Get(5, 2).type);
        Assert.Equal(8, board.boxGrid.Count);
        Assert.InRange(board.transform.rotation.eulerAngles.z, 330f, 350f);
    }

    [Fact]
    public void PressingBoardMovesDownAfterTheFirstShotUntilItReachesTheLine()
    {
        // With underPressTrans at y 150, ball_parent waits at y 350 until the first shot. It then
        // drops to about 340 within 2 s, RedLine shows, and the level is lost a few seconds later.
        BubbleManager m = Play(4);
        m.underPressTrans.position = new Vector3(0, 150, 0);
        EngineHost.Run(1f);
        Assert.Equal(350f, m.ball_parent.transform.position.y, 2);
        EngineHost.Tap(640, 700);
        EngineHost.Run(2f);
        Assert.InRange(m.ball_parent.transform.position.y, 339f, 342f);
        Assert.True(Shown("RedLine"));
        Assert.False(Shown("Panellose"));
        EngineHost.Run(4f);
        Assert.True(Shown("Panellose"));
    }

    [Fact]
    public void LevelsMoveReadsTheBoardFile()
    {
        // LevelsMove reads level 3 into one board whose data is a string grid and sets
        // G.rowsMoveData to 7. GetLevel past the end gives null, and loading level 9 leaves Count
        // at 0, so a load replaces the earlier boards.
        EngineHost.Reset();
        LevelsMove levels = new LevelsMove();
        levels.LoadLevelData(3);
        Assert.Equal(1, levels.Count);
        string[,] data = levels.GetLevel(0).data;
        Assert.Equal("15", data[2, 3]);
        Assert.Equal("1", data[1, 2]);
        Assert.Equal("-", data[0, 0]);
        Assert.Equal(7, G.rowsMoveData);
        Assert.Null(levels.GetLevel(1));
        levels.LoadLevelData(9);
        Assert.Equal(0, levels.Count);
    }

    [Fact]
    public void ResultsArePushedToPlayGamesOnlyWhenSignedIn()
    {
        // Winning while signed out pushes no scores and no achievement steps.
        BubbleManager m = Play(1);
        Shoot(m, 0, 2);
        Shoot(m, 0, 2);
        Assert.True(Shown("Panelwin"));
        Assert.Empty(GooglePlayManager.Instance.Scores);
        Assert.Equal(0, GooglePlayManager.Instance.GetAchievement(PushUserData.googleAchievementId[1]).CurrentSteps);

        // Once signed in, the push sends 1 and 3 to the two leaderboards, the same level number
        // and star count the first test saves for this win.
        GooglePlayConnection.HostSignIn();
        Singleton<PushUserData>.Instance.Leaderboards();
        Singleton<PushUserData>.Instance.PushLevelMessage(1);
        Assert.Equal(1, GooglePlayManager.Instance.Scores[PushUserData.googleLoaderBoardId[0]]);
        Assert.Equal(3, GooglePlayManager.Instance.Scores[PushUserData.googleLoaderBoardId[1]]);
        Assert.Equal(1, GooglePlayManager.Instance.GetAchievement(PushUserData.googleAchievementId[1]).CurrentSteps);
    }

    [Fact]
    public void ShotAfterTheTurningBoardFliesWhereItIsAimed()
    {
        // Three fixed taps on level 3 fire into the turning board. Two OnNextLevel calls follow,
        // and the shot at (0,2) is expected to land where aimed with the same 4 bubbles and win as
        // in the level 5 test.
        BubbleManager m = Play(3);
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Tap(560, 420);
            EngineHost.Run(1.5f);
        }
        m.OnNextLevel();
        m.OnNextLevel();
        Shoot(m, 0, 2);
        Assert.Equal(4, m._grid.Count);
        Assert.True(Shown("Panelwin"));
    }

    [Fact]
    public void ExchangeAndComboArePushedWhenSignedIn()
    {
        // An exchange while signed out records nothing. After sign-in, one more exchange leaves
        // achievement 21 at 2 steps, so the signed-out exchange is included in what is pushed. The
        // level 1 win then sets achievement 24 to 1 step.
        BubbleManager m = Play(1);
        m.ExchangeBubble();
        Assert.Null(GooglePlayManager.Instance.GetAchievement(PushUserData.googleAchievementId[20]));
        GooglePlayConnection.HostSignIn();
        m.ExchangeBubble();
        Assert.Equal(2, GooglePlayManager.Instance.GetAchievement(PushUserData.googleAchievementId[21]).CurrentSteps);
        Shoot(m, 0, 2);
        Shoot(m, 0, 2);
        Assert.Equal(1, GooglePlayManager.Instance.GetAchievement(PushUserData.googleAchievementId[24]).CurrentSteps);
    }
}
