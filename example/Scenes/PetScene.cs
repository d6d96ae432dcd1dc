using System;
using System.Linq;
using System.Reflection;
using CrazyMinnow.SALSA;
using DG.Tweening;
using RootMotion.FinalIK;
using UnityEngine;
using Type = PlayerAniController.PlayerType;
using Room = PlayerAniController.SceneType;

/// <summary>
/// The pet: LoadPlayer instantiates SmallGamePlayer/&lt;animal&gt; chosen by the product name (PRODUCT_NAME).
/// </summary>
static class PetScene
{
    // The animator controller (scene data): triggers start states, a clip's end goes to Idle (event ResetPlayer)
    // but sleep action 5 ends with event EnterSleep. Prints states, shown props, closed eyes.
    class PetGraph : MonoBehaviour
    {
        public GameObject[] Props;
        string seen = "";

        void LateUpdate()
        {
            Animator a = GetComponent<Animator>();
            AnimatorStateInfo s = a.GetCurrentAnimatorStateInfo(0);
            Func<string, bool> take = t => { bool on = a.GetTrigger(t); a.ResetTrigger(t); return on; };
            string action = "action" + a.GetInteger("ActionType"), touch = "touch" + a.GetInteger("TouchType"), state = null;
            bool end = s.length > 0 && s.normalizedTime >= 1;
            if (take("EnterAction") || (s.IsTag("BigAction") && !s.IsName(action)))
                a.SetState(state = action, "BigAction", 0, 6);
            else if (take("EnterTouch") || (s.IsTag("PartsAni") && !s.IsName(touch)))
                a.SetState(state = touch, "PartsAni", 0, 2);
            else if (end && s.IsName("action5"))
            {
                a.SetState("action5", "BigAction", 0, 0);
                SendMessage("EnterSleep");
            }
            else if (take("EnterIdle") || (end && !s.IsTag("Idle")))
            {
                a.SetState(state = "Idle", "Idle");
                SendMessage("ResetPlayer");
            }
            if (state != null)
                Console.WriteLine("[Animator] " + state);
            string now = string.Join(" ", Props.Where(p => p.activeInHierarchy).Select(p => p.name));
            if (new[] { 0, 3, 4 }.Any(i => GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(i) >= 100))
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

    // A mover with its path from x to the pet and its hidden prop.
    static T Mover<T>(GameObject pet, string prop, float x) where T : MonoBehaviour
    {
        GameObject g = Obj(typeof(T).Name, pet, x, 1, 0);
        DOTweenPath path = g.AddComponent<DOTweenPath>();
        path.autoPlay = false;
        path.wps.AddRange(new[] { new Vector3(x / 2, 2, -1), new Vector3(0.3f, 1, -0.5f) });
        T mover = g.AddComponent<T>();
        typeof(T).GetField("Path1")?.SetValue(mover, path);
        typeof(T).GetField("StartPosition")?.SetValue(mover, g.transform.position);
        if (prop != null)
            typeof(T).GetFields().First(f => f.FieldType == typeof(Transform)).SetValue(mover, Obj(prop, g, x, 1, 0, false).transform);
        return mover;
    }

    static AudioClip[] Clips(string name) => Enumerable.Range(1, 6).Select(i => AudioClip.Create(name + i, 66150, 1, 44100, false)).ToArray();

    static GameObject Pet(Type type, Camera main, Camera temp)
    {
        GameObject go = Obj("Player", null, 0, 0, 0, false);
        go.AddComponent<Animator>().SetState("Idle", "Idle");
        PlayerAniController p = go.AddComponent<PlayerAniController>();
        p.CurrentPlayerType = type;
        p.CurrentScene = type == Type.Giraffe ? Room.OutDoor : Room.Living;
        p.AudioSet = go.AddComponent<AudioSource>();
        p.AudioSet.playOnAwake = false;
        p.BlendShapes = go.AddComponent<SkinnedMeshRenderer>();
        p.EyesSet = go.AddComponent<RandomEyes3D>();
        p.BigActions = Clips("action");
        p.TouchActions = Clips("touch");
        string[] parts = { "Head", "Belly", "LeftFeet", "RightFeet", "Body" };
        for (int i = 0; i < 5; i++)
        {
            GameObject c = Obj(parts[i], go, new[] { 0, 0, -0.6f, 0.6f, 0 }[i], new[] { 1.6f, 0.7f, 0.2f, 0.2f, 1.1f }[i], 0);
            c.layer = LayerMask.NameToLayer("AniPlayer");
            c.AddComponent<BoxCollider>().size = new Vector3(i == 4 ? 2 : 0.5f, 0.4f, 1);
        }
        foreach (string prop in new[] { "HandBone", "SmallBall", "Fish", "Fish2" })
            typeof(PlayerAniController).GetField(prop).SetValue(p, Obj(prop, go, 0, 1, -0.5f, false));
        if (type == Type.Dog)
        {
            Mover<MoveBallController>(go, "Ball", 3);
            Mover<MoveBone>(go, "Bone", -3);
            Mover<MoveSmallBallControl>(go, "Little ball", 2);
        }
        else if (type == Type.Cat)
            Mover<MoveFish>(go, "Flying fish", 3).RotationSet = new Vector3(0, 0, 360);
        else if (type == Type.Bear)
        {
            p.GetType().GetField("hitReaction", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, go.AddComponent<HitReaction>());
            Mover<MovePlayer>(go, null, 2).Path1.wps = new[] { new Vector3(2, 0, 0), new Vector3(2, 0, 2), Vector3.zero }.ToList();
            MoveCamera fly = Mover<MoveCamera>(go, null, 4);
            fly.MainCameraSet = main;
            fly.TempCameraSet = temp;
            GameObject hand = Obj("RightHand", go, 0.5f, 1, 0);
            MoveApple apple = Mover<MoveApple>(go, null, 2);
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
            MoveDalmatianProps props = Mover<MoveDalmatianProps>(go, null, 3);
            props.Props = new[] { Obj("Frisbee", go, 3, 1, 0, false).transform };
            props.Paths = props.GetComponents<DOTweenPath>();
        }
        else if (type == Type.Lion)
        {
            Mover<MoveBarBell>(go, "Barbell", 1);
            Mover<MoveAppleLion>(go, "Lion apple", 2);
        }
        else if (type == Type.Giraffe)
        {
            p.CameraTrans = main.transform;
            p.CameraTargetTrans = Obj("Pond view", null, 3, 1, -3).transform;
            p.playerWaterTrans = Obj("Pond", null, 3, 0, 0).transform;
        }
        go.AddComponent<PetGraph>().Props = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(g => g != go && !g.activeSelf).ToArray();
        return go;
    }

    // The ten pets as the prefabs SmallGamePlayer/<animal> that LoadPlayer instantiates.
    internal static void Prefabs(Camera main, Camera temp)
    {
        foreach (Type type in Enum.GetValues(typeof(Type)))
        {
            GameObject pet = Pet(type, main, temp);
            EngineHost.RegisterAsset("SmallGamePlayer/" + type.ToString().Replace("Dog", "Labrador").Replace("Dalmation", "Dalmatian"), pet);
            pet.SetActive(true);
        }
    }

    [Scene("pet")]
    public static void Build()
    {
        Debug.Log("[Pet] " + Application.productName);
        GameObject cam = Obj("Main Camera", null, 0, 1, -5, false);
        cam.tag = "MainCamera";
        Camera main = cam.AddComponent<Camera>();
        cam.AddComponent<LivingRoomCameraController>();
        cam.SetActive(true);
        Prefabs(main, Obj("Fly Camera", null, 4, 1, 0).AddComponent<Camera>());
        Obj("Room", null, 0, 0, 0).AddComponent<LoadPlayer>();
    }
}
