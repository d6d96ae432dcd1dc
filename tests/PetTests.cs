using System.Linq;
using System.Reflection;
using CrazyMinnow.SALSA;
using DG.Tweening;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;
using Type = PlayerAniController.PlayerType;

public class PetTests
{
    Animator ani;
    Camera cam;

    static GameObject Child(GameObject parent, string name, Vector3 at, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.position = at;
        g.SetActive(active);
        return g;
    }

    static AudioClip[] Clips(string name) => Enumerable.Range(1, 6).Select(i => AudioClip.Create(name + i, 88200, 1, 44100, false)).ToArray();

    // A mover with its DOTweenPath and prop.
    static T Mover<T>(GameObject prop) where T : MonoBehaviour
    {
        GameObject g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        DOTweenPath path = g.AddComponent<DOTweenPath>();
        path.autoPlay = false;
        path.wps.AddRange(new[] { new Vector3(1, 1, 0), new Vector3(0, 1, 0) });
        T mover = g.AddComponent<T>();
        typeof(T).GetField("Path1").SetValue(mover, path);
        if (prop != null)
            prop.transform.parent = g.transform;
        return mover;
    }

    // Main camera, the bear's movers, the pet with its colliders, audio, face and eyes.
    PlayerAniController Pet(Type type)
    {
        GameObject c = new GameObject("Main Camera");
        c.SetActive(false);
        c.tag = "MainCamera";
        c.transform.position = new Vector3(0, 0, -5);
        cam = c.AddComponent<Camera>();
        c.AddComponent<LivingRoomCameraController>();
        c.SetActive(true);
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

        GameObject go = new GameObject("Player");
        go.SetActive(false);
        ani = go.AddComponent<Animator>();
        ani.SetState("Idle", "Idle");
        PlayerAniController p = go.AddComponent<PlayerAniController>();
        p.CurrentPlayerType = type;
        p.CurrentScene = PlayerAniController.SceneType.Living;
        p.AudioSet = go.AddComponent<AudioSource>();
        p.BlendShapes = go.AddComponent<SkinnedMeshRenderer>();
        p.EyesSet = go.AddComponent<RandomEyes3D>();
        p.BigActions = Clips("action");
        p.TouchActions = Clips("touch");
        p.HandBone = Child(go, "HandBone", Vector3.zero, false);
        p.SmallBall = Child(go, "SmallBall", Vector3.zero, false);
        foreach (string part in new[] { "Head", "Body" })
        {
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
    public void HitBoxesReturnToTheirStartFourAndAHalfSecondsAfterTheLastHit()
    {
        EngineHost.Reset();
        GameObject boxes = new GameObject("Boxes");
        boxes.SetActive(false);
        boxes.AddComponent<BoxControler>();
        BoxTrriger[] box = new BoxTrriger[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject b = Child(boxes, "Box" + i, new Vector3(i * 0.5f, 0, 0));
            b.AddComponent<Rigidbody>().useGravity = false;
            box[i] = b.AddComponent<BoxTrriger>();
        }
        boxes.SetActive(true);
        EngineHost.Step();

        box[0].GiveBoxForce();
        EngineHost.Run(1f);
        Assert.True(box[0].transform.position.y > 0.1f);
        box[1].GiveBoxForce();
        EngineHost.Run(3.5f);
        Assert.NotEqual(Vector3.zero, box[0].transform.position);
        EngineHost.Run(0.6f);
        Assert.Equal(Vector3.zero, box[0].transform.position);
        Assert.Equal(new Vector3(0.5f, 0, 0), box[1].transform.position);
        Assert.True(box[1].GetComponent<Rigidbody>().isKinematic);
        EngineHost.Run(0.5f);
        Assert.False(box[1].GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void SealRingJumpsToItsEndThenTheFishShowsForASecondAndAHalf()
    {
        EngineHost.Reset();
        GameObject seal = new GameObject("Seal");
        seal.SetActive(false);
        SealAnimatedToysControler toys = seal.AddComponent<SealAnimatedToysControler>();
        toys.playerAni = seal.AddComponent<Animator>();
        toys.gameobjA = Child(seal, "Ball", Vector3.zero);
        toys.gameobjA.AddComponent<Animator>();
        toys.gameobjB = Child(seal, "Ring", Vector3.zero, false);
        toys.gameobjB.AddComponent<SealToyAnimationEnd>().alphabet = "B";
        toys.gameobjD = Child(seal, "Pool", Vector3.zero, false);
        toys.actionB_path = Child(seal, "RingEnd", new Vector3(2, 0, 0)).transform;
        toys.Fish = Child(seal, "Fish", Vector3.zero, false);
        seal.SetActive(true);
        EngineHost.Step();

        toys.ActionB();
        Assert.False(toys.gameobjA.activeSelf);
        EngineHost.Run(1.2f);
        Assert.Equal(new Vector3(2, 0, 0), toys.gameobjB.transform.position);
        toys.gameobjB.GetComponent<SealToyAnimationEnd>().EndAnimation();
        Assert.False(toys.gameobjB.activeSelf);
        Assert.Equal(Vector3.zero, toys.gameobjB.transform.position);
        Assert.True(toys.Fish.activeSelf);
        EngineHost.Run(1.6f);
        Assert.False(toys.Fish.activeSelf);
    }

    [Fact]
    public void ActionsAreIgnoredWhileEnteringAndDoNotRetriggerABigAction()
    {
        EngineHost.Reset();
        PlayerAniController pet = Pet(Type.Basset);
        ani.SetState("Enter", "EnterGame");
        pet.ClickAniButton("3");
        Assert.Equal(0, ani.GetInteger("ActionType"));
        Assert.Equal("touch6", pet.AudioSet.clip.name);

        ani.SetState("action1", "BigAction");
        pet.ClickAniButton("3");
        Assert.Equal(3, ani.GetInteger("ActionType"));
        Assert.False(ani.GetTrigger("EnterAction"));
        Assert.Equal("action3", pet.AudioSet.clip.name);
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
}
