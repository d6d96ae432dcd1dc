/*
 * Builds the bubble shooter scene in code: an orthographic camera, a pool with the bubble prefab,
 * the UI panels, and the Controller with its BubbleManager, whose references are filled with
 * objects and prefabs made here. Make places objects by world position, and Prefab registers an
 * object with the engine as a prefab and hands the same object back. The Controller stays inactive
 * until the achievements are registered and the player is signed in, and is switched on last.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The bubble shooter (BubbleManager on "Controller"). Input: `tap x y` aims at that screen point
/// and shoots on release; `click Controller OnNextLevel|OnRetry|ExchangeBubble` are the panel buttons.
/// The camera is orthographic with one world unit a pixel: the shooter is at screen (640, 50), the
/// board's top row at y 678 with column c at x 304 + 64 c (odd rows 32 further right), a row 55.4 lower
/// each. Art is blank placeholders; the player is signed in to Play games (achievements defined).
/// </summary>
public static class BubblesScene
{
    /// <summary>
    /// Sets the parent first and then the world position, so x and y are world coordinates whatever
    /// the parent's position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static T Label<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    static GameObject Prefab(GameObject go)
    {
        EngineHost.MakePrefab(go);
        return go;
    }

    [Scene("bubbles")]
    public static void Build()
    {
        GameObject cam = Make("Main Camera", null, 0, 0);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        // A half-height of 360 makes 720 world units span the screen height; the overview's
        // mapping is screen = world + (640, 360), so ShootPoint at world (0, -310) is screen (640,
        // 50).
        camera.orthographicSize = 360;

        GameObject bubble = Make("bubble");
        bubble.tag = "poolBall";
        bubble.AddComponent<SpriteRenderer>();
        bubble.AddComponent<Bubble>();
        // Created inactive and switched on only after its prefab is added, so the SpawnPool
        // already has its prefab list when it becomes active.
        GameObject poolObject = Make("poolBall", null, 0, 0, false);
        poolObject.AddComponent<SpawnPool>().prefabs.Add(Prefab(bubble).transform);
        poolObject.SetActive(true);

        GameObject ui = Make("UI Root");
        Make("PanelBG", ui.transform);
        // The win and lose panels, the buy panels and the finger hint start hidden; PanelBG and
        // PanelMain start shown.
        GameObject win = Make("Panelwin", ui.transform, 0, 0, false);
        GameObject lose = Make("Panellose", ui.transform, 0, 0, false);
        Make("SetButton", Make("Panel_buy_bubble", ui.transform, 0, 0, false).transform);
        GameObject buyTime = Make("Panel_buy_time", ui.transform, 0, 0, false);
        Make("SetButton", buyTime.transform);
        Make("Buttonok", buyTime.transform);
        Make("LevelTarget", Make("PanelMain", ui.transform).transform);
        Make("PanelFinger", ui.transform, 0, 0, false);
        Make("Plane_animation").AddComponent<Sprite_Animation>();
        Make("lineMesh");

        GameObject controller = Make("Controller", null, 0, 0, false);
        controller.AddComponent<BubbleGrid>();
        BubbleManager m = controller.AddComponent<BubbleManager>();
        m.levelScore = Label<UILabel>("Score", ui.transform);
        m.ShootBallNumber = Label<UILabel>("Shots", ui.transform);
        m.WinLabelscore = Label<UILabel>("WinScore", win.transform);
        m.StarImageLeft = Make("StarLeft", win.transform);
        m.StarImageMiddle = Make("StarMiddle", win.transform);
        m.StarImageRight = Make("StarRight", win.transform);
        m.starFlySet = new starManager();
        m.monster_54 = Make("monster_54");
        m.reward_change = Label<RewardProgress>("RewardProgress", ui.transform).gameObject;
        // World y 350 is screen y 710; PressLine and RedLine at -250 sit at screen y 110.
        m.ball_parent = Make("BallParent", null, 0, 350);
        m.shoot_point = Make("ShootPoint", null, 0, -310);
        m.underPressTrans = Make("PressLine", null, 0, -250).transform;
        m.redLine = Make("RedLine", null, 0, -250, false);
        m.bullbegin = Make("bullbegin");
        m.bullbegin.AddComponent<bullpath>();

        GameObject dot = Make("LineQiu");
        dot.AddComponent<SpriteRenderer>();
        m.LineQiu = Prefab(dot);
        GameObject ring = Make("baiquan");
        m.baiquan = Prefab(ring);
        m.effect2 = Prefab(Make("boom"));
        GameObject fraction = Make("fraction");
        FractionScript digits = fraction.AddComponent<FractionScript>();
        digits.bullemanage01 = Label<SpriteRenderer>("hundreds", fraction.transform);
        digits.bullemanage02 = Label<SpriteRenderer>("tens", fraction.transform);
        digits.bullemanage03 = Label<SpriteRenderer>("ones", fraction.transform);
        // Indexed 0 to 9 by digit; the three renderers above stand for the hundreds, tens and ones
        // places.
        digits.sprite_array = new Sprite[10];
        for (int i = 0; i < 10; i++)
        {
            digits.sprite_array[i] = new Sprite("digit" + i);
        }
        m.fraction = Prefab(fraction);
        m._bubble_1 = new Sprite("red");
        m._bubble_2 = new Sprite("yellow");
        m._bubble_3 = new Sprite("blue");
        m._bubble_4 = new Sprite("green");

        // CreateParent and MoveBoard both start inactive, 40 units above the centre.
        m.CreateParent = Make("CreateParent", null, 0, 40, false);
        m.CreateParent.AddComponent<MoveBubbleGrid>();
        m.CreateParent.AddComponent<CreateMesh>();
        GameObject turning = Make("MoveBoard", null, 0, 40, false);
        turning.AddComponent<MoveBubbleGrid>();
        turning.AddComponent<RoundedMoveLevel>();
        m.MoveControlList.Add(turning.AddComponent<MoveRotateControl>());

        // Registers achievements 1 to 11 with a second argument of 10 i up to i = 5 (10 to 50) and
        // 30 (i - 5) after (30 for i = 6, 180 for i = 11); entry 0 of the id table is not used
        // here.
        for (int i = 1; i <= 11; i++)
        {
            GooglePlayManager.Instance.HostAddAchievement(PushUserData.googleAchievementId[i], i <= 5 ? 10 * i : 30 * (i - 5));
        }
        // Sign-in comes before the controller is switched on below.
        GooglePlayConnection.HostSignIn();
        controller.SetActive(true);
    }
}
