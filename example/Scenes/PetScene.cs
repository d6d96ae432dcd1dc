using System;
using System.Linq;
using System.Reflection;
using CrazyMinnow.SALSA;
using DG.Tweening;
using RootMotion.FinalIK;
using UnityEngine;
using Type = PlayerAniController.PlayerType;

/// <summary>
/// The pet in the living room. The product name (environment variable PRODUCT_NAME) chooses the animal:
/// LoadPlayer instantiates SmallGamePlayer/&lt;animal&gt;, built here with its body colliders, props and movers.
/// PetGraph stands for the pet's animator controller (scene data) and prints what is seen.
/// </summary>
static class PetScene
{
    static readonly string[] Names = { "Labrador", "Cat", "Bear", "Poodle", "Dalmatian", "Giraffe", "Lion", "Chihuahua", "Basset", "Seal" };

    /// <summary>
    /// Triggers start states; a state ends into Idle (event ResetPlayer) after its clip, except the sleep
    /// action 5, whose clip ends with the event EnterSleep. Prints states, shown props and closed eyes.
    /// </summary>
    class PetGraph : MonoBehaviour
    {
        public GameObject[] Props;
        Animator ani;
        string seen = "";

        void Start()
        {
            ani = GetComponent<Animator>();
            ani.SetState("Idle", "Idle");
        }

        bool Take(string trigger)
        {
            bool set = ani.GetTrigger(trigger);
            ani.ResetTrigger(trigger);
            return set;
        }

        void Go(string state, string tag, float length)
        {
            ani.SetState(state, tag, 0, length);
            Console.WriteLine("[Animator] " + state);
        }

        void LateUpdate()
        {
            AnimatorStateInfo s = ani.GetCurrentAnimatorStateInfo(0);
            string action = "action" + ani.GetInteger("ActionType"), touch = "touch" + ani.GetInteger("TouchType");
            if (Take("EnterAction") || (s.IsTag("BigAction") && !s.IsName(action)))
                Go(action, "BigAction", 6f);
            else if (Take("EnterTouch") || (s.IsTag("PartsAni") && !s.IsName(touch)))
                Go(touch, "PartsAni", 2f);
            else if (s.IsName("action5") && s.normalizedTime >= 1f && s.length > 0f)
            {
                Go("action5", "BigAction", 0f);
                SendMessage("EnterSleep");
            }
            else if (Take("EnterIdle") || (!s.IsTag("Idle") && s.length > 0f && s.normalizedTime >= 1f))
            {
                Go("Idle", "Idle", 1f);
                SendMessage("ResetPlayer");
            }
            SkinnedMeshRenderer face = GetComponent<SkinnedMeshRenderer>();
            string now = string.Join(" ", Props.Where(p => p.activeInHierarchy).Select(p => p.name));
            if (new[] { 0, 3, 4 }.Any(i => face.GetBlendShapeWeight(i) >= 100f))
                now += " (eyes closed)";
            if (now != seen)
                Console.WriteLine("[Shown] " + ((seen = now) == "" ? "-" : now.Trim()));
        }
    }

    static GameObject Obj(string name, GameObject parent, float x, float y, float z, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent)
            g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    // A path from x to the pet at the origin, as the scene's DOTweenPath keeps it.
    static DOTweenPath Path(GameObject g, float x)
    {
        DOTweenPath path = g.AddComponent<DOTweenPath>();
        path.autoPlay = false;
        path.wps.AddRange(new[] { new Vector3(x / 2, 2, -1), new Vector3(0.3f, 1, -0.5f) });
        return path;
    }

    // A mover with its path and its prop, hidden until thrown.
    static T Mover<T>(GameObject pet, string prop, string field, float x) where T : MonoBehaviour
    {
        GameObject g = Obj(typeof(T).Name, pet, x, 1, 0);
        DOTweenPath path = Path(g, x);
        T mover = g.AddComponent<T>();
        typeof(T).GetField("Path1").SetValue(mover, path);
        typeof(T).GetField("StartPosition")?.SetValue(mover, g.transform.position);
        if (prop != null)
            typeof(T).GetField(field).SetValue(mover, Obj(prop, g, x, 1, 0, false).transform);
        return mover;
    }

    static GameObject Pet(Type type, Camera main, Camera temp)
    {
        GameObject go = Obj("Player", null, 0, 0, 0, false);
        go.AddComponent<Animator>();
        PlayerAniController p = go.AddComponent<PlayerAniController>();
        p.CurrentPlayerType = type;
        p.CurrentScene = type == Type.Giraffe ? PlayerAniController.SceneType.OutDoor : PlayerAniController.SceneType.Living;
        p.AudioSet = go.AddComponent<AudioSource>();
        p.AudioSet.playOnAwake = false;
        p.BlendShapes = go.AddComponent<SkinnedMeshRenderer>();
        p.EyesSet = go.AddComponent<RandomEyes3D>();
        p.BigActions = Enumerable.Range(1, 6).Select(i => AudioClip.Create("action" + i, 66150, 1, 44100, false)).ToArray();
        p.TouchActions = new[] { "head", "belly", "left paw", "right paw", "swipe", "hello" }.Select(n => AudioClip.Create(n, 44100, 1, 44100, false)).ToArray();
        string[] parts = { "Head", "Belly", "LeftFeet", "RightFeet", "Body" };
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject c = Obj(parts[i], go, new[] { 0, 0, -0.6f, 0.6f, 0 }[i], new[] { 1.6f, 0.7f, 0.2f, 0.2f, 1.1f }[i], 0);
            c.layer = LayerMask.NameToLayer("AniPlayer");
            c.AddComponent<BoxCollider>().size = new Vector3(i == 4 ? 2 : 0.5f, 0.4f, 1);
        }
        p.HandBone = Obj("HandBone", go, 0, 1, -0.5f, false);
        p.SmallBall = Obj("SmallBall", go, 0, 1, -0.5f, false);
        p.Fish = Obj("Fish", go, 0, 1, -0.5f, false);
        p.Fish2 = Obj("Fish2", go, 0, 1, -0.5f, false);
        if (type == Type.Dog)
        {
            Mover<MoveBallController>(go, "Ball", "MoveBallTrans", 3);
            Mover<MoveBone>(go, "Bone", "MoveBoneTrans", -3);
            Mover<MoveSmallBallControl>(go, "Little ball", "MoveSmallBallTrans", 2);
        }
        else if (type == Type.Cat)
            Mover<MoveFish>(go, "Flying fish", "MoveFishTrans", 3).RotationSet = new Vector3(0, 0, 360);
        else if (type == Type.Bear)
        {
            typeof(PlayerAniController).GetField("hitReaction", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, go.AddComponent<HitReaction>());
            Mover<MovePlayer>(go, null, null, 2).Path1.wps = new[] { new Vector3(2, 0, 0), new Vector3(2, 0, 2), Vector3.zero }.ToList();
            MoveCamera fly = Mover<MoveCamera>(go, null, null, 4);
            fly.StartPosition = temp.transform.position;
            fly.MainCameraSet = main;
            fly.TempCameraSet = temp;
            GameObject hand = Obj("RightHand", go, 0.5f, 1, 0);
            MoveApple apple = Mover<MoveApple>(go, null, null, 2);
            apple.MoveBoneTrans = Obj("Apple", hand, 2, 1, 0, false).transform;
            apple.Apple = apple.MoveBoneTrans.gameObject.AddComponent<InteractionObject>();
            apple.Target = Obj("Mouth", apple.gameObject, 0, 1.5f, -0.5f).AddComponent<InteractionObject>();
            apple.ParentSet = hand.transform;
            apple.interactionSystem = go.AddComponent<InteractionSystem>();
            apple.AimIKSet = go.AddComponent<AimIK>();
            apple.BlendShapes = p.BlendShapes;
            apple.playerController = p;
        }
        else if (type == Type.Dalmation)
        {
            MoveDalmatianProps props = Obj("MoveDalmatianProps", go, 0, 0, 0).AddComponent<MoveDalmatianProps>();
            props.Props = new[] { Obj("Frisbee", go, 3, 1, 0, false).transform };
            props.Paths = new[] { Path(props.gameObject, 3) };
        }
        else if (type == Type.Lion)
        {
            Mover<MoveBarBell>(go, "Barbell", "BarBellTrans", 1);
            Mover<MoveAppleLion>(go, "Lion apple", "MoveAppleTrans", 2);
        }
        else if (type == Type.Giraffe)
        {
            p.CameraTrans = main.transform;
            p.CameraTargetTrans = Obj("Pond view", null, 3, 1, -3).transform;
            p.playerWaterTrans = Obj("Pond", null, 3, 0, 0).transform;
        }
        else if (type == Type.Seal)
            p.other = Obj("Rock", null, -1, 0, 0).transform;
        go.AddComponent<PetGraph>().Props = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(g => !g.activeSelf).ToArray();
        return go;
    }

    [Scene("pet")]
    public static void Build()
    {
        string product = Environment.GetEnvironmentVariable("PRODUCT_NAME");
        if (!string.IsNullOrEmpty(product))
            EngineHost.productName = product;
        Debug.Log("[Pet] " + Application.productName);
        GameObject cam = Obj("Main Camera", null, 0, 1, -5, false);
        cam.tag = "MainCamera";
        Camera main = cam.AddComponent<Camera>();
        cam.AddComponent<LivingRoomCameraController>();
        cam.SetActive(true);
        Camera temp = Obj("Fly Camera", null, 4, 3, -6).AddComponent<Camera>();
        temp.enabled = false;
        for (int i = 0; i < Names.Length; i++)
        {
            GameObject pet = Pet((Type)i, main, temp);
            EngineHost.RegisterAsset("SmallGamePlayer/" + Names[i], pet);
            pet.SetActive(true);
        }
        Obj("Room", null, 0, 0, 0).AddComponent<LoadPlayer>();
    }
}
