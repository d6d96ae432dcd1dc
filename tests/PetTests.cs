/*
 * Builds a pet scene in code: a camera, optional per-animal movers with DOTweenPath waypoints, and
 * a PlayerAniController with two colliders, audio clips, blend shapes and eyes. Objects are made
 * inactive and activated only after their fields are assigned, and Pet steps one frame before
 * returning so start-up has run. Tests press action buttons or tap and swipe through the engine
 * host's mouse events. They then check animator parameters, clip names, state values, object
 * visibility and positions at set times.
 */
using System.Linq;
using System.Reflection;
using CrazyMinnow.SALSA;
using DG.Tweening;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;
using static HomeScene;
using Type = PlayerAniController.PlayerType;

public class PetTests
{
    /// <summary>
    /// The animator of the pet built last; tests set its current state with SetState and read its
    /// parameters.
    /// </summary>
    Animator ani;
    /// <summary>
    /// The camera built by Pet; Press uses it to turn world points into screen points, and tests
    /// check where it has moved.
    /// </summary>
    Camera cam;

    internal static GameObject Child(GameObject parent, string name, Vector3 at, bool active = true)
    {
        GameObject g = Make(name, parent.transform, active);
        g.transform.position = at;
        return g;
    }

    /// <summary>
    /// Six 2 s clips named name1 to name6, for example "action1" to "action6" (88200 samples at
    /// 44100 Hz); the lion test relies on that length when reading the play time.
    /// </summary>
    static AudioClip[] Clips(string name) => Enumerable.Range(1, 6).Select(i => AudioClip.Create(name + i, 88200, 1, 44100, false)).ToArray();

    // A mover with its DOTweenPath and prop.
    static T Mover<T>(GameObject prop) where T : MonoBehaviour
    {
        // Made inactive so that the path, its waypoints and the prop are all set before the mover
        // wakes.
        GameObject g = Make(typeof(T).Name, null, false);
        DOTweenPath path = g.AddComponent<DOTweenPath>();
        // Turns off DOTween's automatic start, so the path plays only when something starts it.
        path.autoPlay = false;
        // Two waypoints ending at (0, 1, 0); the Dalmatian test expects the frisbee to finish
        // there.
        path.wps.AddRange(new[] { new Vector3(1, 1, 0), new Vector3(0, 1, 0) });
        T mover = g.AddComponent<T>();
        // Filled by reflection only when T has a public field named Path1; for other types the
        // null-conditional skips it.
        typeof(T).GetField("Path1")?.SetValue(mover, path);
        if (prop != null)
            prop.transform.parent = g.transform;
        return mover;
    }

    // Main camera, the bear's movers, the pet with its colliders, audio, face and eyes.
    PlayerAniController Pet(Type type)
    {
        GameObject c = Make("Main Camera", null, false);
        c.tag = "MainCamera";
        c.transform.position = new Vector3(0, 0, -5);
        cam = c.AddComponent<Camera>();
        c.AddComponent<LivingRoomCameraController>();
        c.SetActive(true);
        // Only the bear gets walk, apple and camera-fly movers; the fly mover switches between the
        // main camera and a temporary one.
        if (type == Type.Bear)
        {
            Mover<MovePlayer>(null).gameObject.SetActive(true);
            MoveApple apple = Mover<MoveApple>(null);
            apple.Target = new GameObject("Target").AddComponent<InteractionObject>();
            apple.gameObject.SetActive(true);
            MoveCamera fly = Mover<MoveCamera>(null);
            fly.MainCameraSet = cam;
            fly.TempCameraSet = new GameObject("Temp Camera").AddComponent<Camera>();
            fly.gameObject.SetActive(true);
        }

        GameObject go = Make("Player", null, false);
        ani = go.AddComponent<Animator>();
        ani.SetState("Idle", "Idle");
        PlayerAniController p = go.AddComponent<PlayerAniController>();
        p.CurrentPlayerType = type;
        // Giraffe is placed outdoors, every other type in the living room.
        p.CurrentScene = type == Type.Giraffe ? PlayerAniController.SceneType.OutDoor : PlayerAniController.SceneType.Living;
        p.CameraTrans = c.transform;
        (p.CameraTargetTrans, p.playerWaterTrans) = (new GameObject("View").transform, new GameObject("Water").transform);
        // The giraffe test expects the camera to reach (3, 1, -3) and the giraffe to stand at (3,
        // 0, 0) by the water.
        p.CameraTargetTrans.position = new Vector3(3, 1, -3);
        p.playerWaterTrans.position = new Vector3(3, 0, 0);
        p.AudioSet = go.AddComponent<AudioSource>();
        p.BlendShapes = go.AddComponent<SkinnedMeshRenderer>();
        p.EyesSet = go.AddComponent<RandomEyes3D>();
        p.BigActions = Clips("action");
        p.TouchActions = Clips("touch");
        p.HandBone = Child(go, "HandBone", Vector3.zero, false);
        p.SmallBall = Child(go, "SmallBall", Vector3.zero, false);
        foreach (string part in new[] { "Head", "Body" })
        {
            // Head at y = 1 and Body at y = -1 on layer "AniPlayer"; the tap test presses (0, 1,
            // 0) and the swipe test presses (0, -1, 0).
            GameObject col = Child(go, part, new Vector3(0, part == "Head" ? 1 : -1, 0));
            col.layer = LayerMask.NameToLayer("AniPlayer");
            col.AddComponent<BoxCollider>();
        }
        if (type == Type.Bear)
            typeof(PlayerAniController).GetField("hitReaction", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, go.AddComponent<HitReaction>());
        go.SetActive(true);
        EngineHost.Step();
        return p;
    }

    void Press(Vector3 world, float dx = 0)
    {
        // Presses at the projected point, moves dx pixels sideways and releases, one frame per
        // event; dx = 0 makes a plain tap.
        Vector3 s = cam.WorldToScreenPoint(world);
        EngineHost.MouseDown(s.x, s.y);
        EngineHost.Step();
        EngineHost.MouseMove(s.x + dx, s.y);
        EngineHost.Step();
        EngineHost.MouseUp(s.x + dx, s.y);
        EngineHost.Step();
    }

    [Fact]
    public void DogBoneActionThrowsTheBoneThenHidesTheHandBoneAfterFourSeconds()
    {
        EngineHost.Reset();
        PlayerPrefs.SetFloat("StateIntelligence", 50f);
        new GameObject("State").AddComponent<PLayerStateManager>().SetCurrentRoom(PLayerStateManager.Room.LivingRoom);
        GameObject bone = new GameObject("Bone");
        MoveBone mover = Mover<MoveBone>(bone);
        mover.MoveBoneTrans = bone.transform;
        mover.gameObject.SetActive(true);
        Mover<MoveBallController>(null).gameObject.SetActive(true);
        Mover<MoveSmallBallControl>(null).gameObject.SetActive(true);
        PlayerAniController dog = Pet(Type.Dog);

        dog.ClickAniButton("2");
        Assert.Equal(2, ani.GetInteger("ActionType"));
        Assert.True(ani.GetTrigger("EnterAction"));
        Assert.Equal("action2", dog.AudioSet.clip.name);
        Assert.Equal(55f, PLayerStateManager.instance.PlayerValueIntelligence);
        Assert.True(bone.activeSelf);
        EngineHost.Run(1.0f);
        Assert.NotEqual(Vector3.zero, bone.transform.position);
        EngineHost.Run(0.6f);
        Assert.False(bone.activeSelf);
        Assert.True(dog.HandBone.activeSelf);
        EngineHost.Run(3.8f);
        Assert.True(dog.HandBone.activeSelf);
        EngineHost.Run(0.3f);
        Assert.False(dog.HandBone.activeSelf);
    }

    [Fact]
    public void HeadTapPlaysTouchTypeOne()
    {
        EngineHost.Reset();
        PlayerAniController pet = Pet(Type.Poodle);
        Press(new Vector3(0, 1, 0));
        Assert.Equal(1, ani.GetInteger("TouchType"));
        Assert.True(ani.GetTrigger("EnterTouch"));
        Assert.Equal("touch1", pet.AudioSet.clip.name);
    }

    [Fact]
    public void SleepAfterActionFiveClosesTheEyesOfEachAnimal()
    {
        foreach ((Type type, int shape) in new[] { (Type.Bear, 0), (Type.Poodle, 3), (Type.Chihuahua, 4) })
        {
            EngineHost.Reset();
            PlayerAniController pet = Pet(type);
            pet.ClickAniButton("3");
            pet.EnterSleep();
            Assert.Equal(0f, pet.BlendShapes.GetBlendShapeWeight(shape));
            pet.ClickAniButton("5");
            pet.EnterSleep();
            Assert.Equal(100f, pet.BlendShapes.GetBlendShapeWeight(shape));
            Assert.False(pet.EyesSet.enabled);
            pet.ExitSleep();
            Assert.Equal(0f, pet.BlendShapes.GetBlendShapeWeight(shape));
            Assert.True(pet.EyesSet.enabled);
            pet.SetTalkState(true);
            pet.SetListenState(true);
            Assert.True(ani.GetBool("Speak") && ani.GetBool("Listen"));
        }
    }

    [Fact]
    public void ActionsAreIgnoredWhileEnteringAndDoNotRetriggerABigAction()
    {
        EngineHost.Reset();
        PlayerPrefs.SetFloat("StateHappy", 50f);
        new GameObject("State").AddComponent<PLayerStateManager>().SetCurrentRoom(PLayerStateManager.Room.Kitchenroom);
        PlayerAniController pet = Pet(Type.Basset);
        ani.SetState("Enter", "EnterGame");
        pet.ClickAniButton("3");
        Assert.Equal(0, ani.GetInteger("ActionType"));
        Assert.Equal("touch6", pet.AudioSet.clip.name);
        Assert.Equal(50f, PLayerStateManager.instance.PlayerValueHappy);

        ani.SetState("action1", "BigAction");
        pet.ClickAniButton("3");
        Assert.Equal(3, ani.GetInteger("ActionType"));
        Assert.False(ani.GetTrigger("EnterAction"));
        Assert.Equal("action3", pet.AudioSet.clip.name);
        Assert.Equal(55f, PLayerStateManager.instance.PlayerValueHappy);
    }

    [Fact]
    public void OnlyASwipeOfMoreThanEightyPixelsAfterTouchingTheBodyPlaysTouchFiveOrSix()
    {
        EngineHost.Reset();
        PlayerAniController pet = Pet(Type.Chihuahua);
        Vector3 body = new Vector3(0, -1, 0);
        Press(body, 80);
        Assert.Equal(0, ani.GetInteger("TouchType"));
        Press(body, -81);
        Assert.Equal(5, ani.GetInteger("TouchType"));
        Press(body, 81);
        Assert.Equal(6, ani.GetInteger("TouchType"));
        Assert.Equal("touch5", pet.AudioSet.clip.name);
        Assert.Equal(new Vector3(0, 0, -5), cam.transform.position);
        Press(new Vector3(3, 0, 0), 100);
        Assert.NotEqual(new Vector3(0, 0, -5), cam.transform.position);
    }

    [Fact]
    public void BusyBearIgnoresTapsAndCannotSpeakUntilItsWalkEnds()
    {
        EngineHost.Reset();
        PlayerAniController bear = Pet(Type.Bear);
        HitReaction hit = bear.GetComponent<HitReaction>();
        bear.ClickAniButton("4");
        Assert.True(ani.GetTrigger("EnterIdle"));
        EngineHost.Run(3f);
        Assert.NotEqual(Vector3.zero, bear.transform.position);
        Assert.False(bear.IsCanSpeak());
        Press(bear.transform.position + Vector3.up);
        Assert.Null(hit.lastCollider);

        EngineHost.Run(3.1f);
        Assert.True(bear.IsCanSpeak());
        Press(bear.transform.position + Vector3.up);
        Assert.Equal("Head", hit.lastCollider.name);
        Assert.Equal("touch1", bear.AudioSet.clip.name);
        bear.AudioSet.Stop();
        ani.SetState("action1", "BigAction");
        Assert.False(bear.IsCanSpeak());
    }

    [Fact]
    public void LionDoesNotRestartAClipThatIsPlaying()
    {
        EngineHost.Reset();
        GameObject barbell = new GameObject("Barbell");
        MoveBarBell bar = Mover<MoveBarBell>(barbell);
        bar.BarBellTrans = barbell.transform;
        bar.gameObject.SetActive(true);
        Mover<MoveAppleLion>(null).gameObject.SetActive(true);
        PlayerAniController lion = Pet(Type.Lion);

        lion.ClickAniButton("4");
        Assert.True(bar.IsMove && barbell.activeSelf);
        ani.SetState("action4", "BigAction");
        EngineHost.Run(0.5f);
        lion.ClickAniButton("4");
        Assert.True(lion.AudioSet.time > 0.4f);
        lion.ClickAniButton("3");
        Assert.False(bar.IsMove || barbell.activeSelf);
        Assert.Equal("action3", lion.AudioSet.clip.name);
        Assert.Equal(0f, lion.AudioSet.time);
    }

    [Fact]
    public void CatFishAndDalmatianFrisbeeFlyToThePetThenTheFishShowsInItsHand()
    {
        EngineHost.Reset();
        GameObject fish = Make("Fish", null, false);
        MoveFish fly = Mover<MoveFish>(fish);
        fly.MoveFishTrans = fish.transform;
        fly.gameObject.SetActive(true);
        PlayerAniController cat = Pet(Type.Cat);
        (cat.Fish, cat.Fish2) = (Child(cat.gameObject, "HandFish", Vector3.zero, false), Child(cat.gameObject, "HandFish2", Vector3.zero, false));
        cat.ClickAniButton("2");
        Assert.True(fish.activeSelf);
        EngineHost.Run(2.2f);
        Assert.False(fish.activeSelf);
        Assert.True(cat.Fish.activeSelf);
        cat.ClickAniButton("1");
        EngineHost.Run(4.1f);
        Assert.True(cat.Fish2.activeSelf && !cat.Fish.activeSelf);

        EngineHost.Reset();
        GameObject frisbee = Make("Frisbee", null, false);
        MoveDalmatianProps props = Mover<MoveDalmatianProps>(frisbee);
        props.Props = new[] { null, frisbee.transform };
        props.Paths = new[] { null, props.GetComponent<DOTweenPath>() };
        props.gameObject.SetActive(true);
        PlayerAniController dal = Pet(Type.Dalmation);
        dal.ClickAniButton("1");
        Assert.False(frisbee.activeSelf);
        dal.ClickAniButton("2");
        Assert.True(frisbee.activeSelf && props.MoveType == 2);
        EngineHost.Run(1f);
        dal.ClickAniButton("2");
        EngineHost.Run(1.1f);
        Assert.Equal(new Vector3(0, 1, 0), frisbee.transform.position);
        Assert.False(frisbee.activeSelf);
    }

    [Fact]
    public void GiraffeDrinksAfterTheCameraReachesTheWaterAndGoesBack()
    {
        EngineHost.Reset();
        PlayerAniController giraffe = Pet(Type.Giraffe);
        giraffe.ClickAniButton("4");
        Assert.True(ani.GetTrigger("EnterIdle"));
        Assert.Equal(new Vector3(3, 0, 0), giraffe.transform.position);
        EngineHost.Run(1.9f);
        Assert.Equal(0, ani.GetInteger("ActionType"));
        EngineHost.Run(0.2f);
        Assert.Equal(new Vector3(3, 1, -3), cam.transform.position);
        Assert.Equal(4, ani.GetInteger("ActionType"));
        Assert.Equal("action4", giraffe.AudioSet.clip.name);
        giraffe.GiraffeEndDrinkWater();
        Assert.Null(giraffe.transform.parent);
        Assert.Equal(Vector3.zero, giraffe.transform.position);
        EngineHost.Run(2.1f);
        Assert.Equal(new Vector3(0, 0, -5), cam.transform.position);
    }

    [Fact]
    public void SealSnapsToItsSpotExceptForActionFourAndCannotSpeakWhileAFactIsRead()
    {
        EngineHost.Reset();
        PlayerAniController seal = Pet(Type.Seal);
        seal.other = new GameObject("Rock").transform;
        seal.other.position = new Vector3(2, 0, 0);
        seal.ClickAniButton("4");
        Assert.Equal(Vector3.zero, seal.transform.position);
        seal.ClickAniButton("1");
        Assert.Equal(new Vector3(2, 0, 0), seal.transform.position);

        seal.AudioSet.Stop();
        ani.SetState("Idle", "Idle");
        Assert.True(seal.IsCanSpeak());
        PlayerListenController.main = null;
        UICognizeInfo info = new GameObject("Info").AddComponent<UICognizeInfo>();
        info.TTS = info.gameObject.AddComponent<TextToSpeech>();
        EngineHost.Step();
        info.TTS.SpeakOutNormal("An elephant is big.");
        Assert.False(seal.IsCanSpeak());
        info.gameObject.SetActive(false);
        Assert.True(seal.IsCanSpeak());
    }
}
