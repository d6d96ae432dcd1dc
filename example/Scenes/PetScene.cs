/*
 * Builds one pet for each PlayerType as an inactive object carrying an Animator,
 * PlayerAniController, audio, blend shapes, body-part colliders and hidden props. Each type then
 * gets its own movers, toys and clip events. Prefabs registers every pet as asset
 * SmallGamePlayer/<name> and then switches it on. Each LateUpdate, PetGraph runs the Animator: it
 * consumes triggers, plays states, fires clip events through SendMessage, and logs state changes,
 * shown props and resting places via Places. The pet scene adds a click camera that sends
 * GiveBoxForce, a room object with LoadPlayer, and a stack of three boxes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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
    // The animator controller (scene data): triggers start states, EnterIdle goes to Idle, a clip's end goes to Idle
    // (event ResetPlayer) but sleep action 5 ends with event EnterSleep. A clip raises its events (Events: "state
    // seconds Method [argument]") when its time passes them. Prints states, shown props, closed eyes, and where the
    // pet, its shown props and its IK targets come to rest.
    class PetGraph : MonoBehaviour
    {
        /// <summary>
        /// The pet's children that were hidden when built, filled in by Pet.
        /// </summary>
        public GameObject[] Props;
        public string[] Events;
        readonly Places places = new Places();
        /// <summary>
        /// seen is the last printed props line; clip is the state whose events are being checked.
        /// </summary>
        string seen = "", clip;
        /// <summary>
        /// Clip time in seconds already scanned for events; -1 after Play so that an event at 0
        /// fires on the first frame.
        /// </summary>
        float done;

        void Play(Animator a, string name, string tag, float length)
        {
            // Records the clip name for event matching whenever a state is started.
            a.SetState(clip = name, tag, 0, length);
            done = -1;
        }

        // A clip's object curve: shows the pet's child of that name.
        void ShowChild(string child)
        {
            GetComponentsInChildren<Transform>(true).First(t => t.name == child).gameObject.SetActive(true);
        }

        void LateUpdate()
        {
            Animator a = GetComponent<Animator>();
            AnimatorStateInfo s = a.GetCurrentAnimatorStateInfo(0);
            // Clip time in seconds, clamped to the clip's end. For a length of 6 and normalized
            // time 1.3 it is 6, so events at 6 fire once and not again.
            float time = Mathf.Min(s.normalizedTime, 1) * s.length;
            // An event fires when its time falls in (done, time]. If done is 1.4 and time is 1.6,
            // "action1 1.5 ActionA2" fires.
            foreach (string[] e in Events.Select(e => e.Split(' ')).Where(e => e[0] == clip))
            {
                float at = float.Parse(e[1], CultureInfo.InvariantCulture);
                if (at > done && at <= time)
                    SendMessage(e[2], e.Length > 3 ? e[3] : null);
            }
            done = time;
            // Reading a trigger also clears it. Because of the else-if chain, triggers checked
            // later survive until a frame when no earlier branch fires.
            Func<string, bool> take = t => { bool on = a.GetTrigger(t); a.ResetTrigger(t); return on; };
            // State names are built from the integer parameters, so ActionType 3 gives "action3"
            // and TouchType 2 gives "touch2".
            string action = "action" + a.GetInteger("ActionType"), touch = "touch" + a.GetInteger("TouchType"), state = null;
            // A clip counts as ended only when it has length and its normalized time has reached
            // 1.
            bool end = s.length > 0 && s.normalizedTime >= 1;
            // A big action starts on the trigger, and also restarts when ActionType changes during
            // one; big actions last 6 seconds.
            if (take("EnterAction") || (s.IsTag("BigAction") && !s.IsName(action)))
                Play(a, state = action, "BigAction", 6);
            else if (take("EnterTouch") || (s.IsTag("PartsAni") && !s.IsName(touch)))
                Play(a, state = touch, "PartsAni", 2);
            else if (end && s.IsName("action5"))
            {
                // Holding action5 with length 0 makes end false on later frames, so the pet stays
                // asleep and EnterSleep is sent only once.
                a.SetState("action5", "BigAction", 0, 0);
                SendMessage("EnterSleep");
            }
            else if (take("EnterIdle"))
                Play(a, state = "Idle", "Idle", 1);
            else if (end && !s.IsTag("Idle"))
            {
                Play(a, state = "Idle", "Idle", 1);
                SendMessage("ResetPlayer");
            }
            if (state != null)
                Console.WriteLine("[Animator] " + state);
            // Lists the names of the props now visible in the hierarchy.
            string now = string.Join(" ", Props.Where(p => p.activeInHierarchy).Select(p => p.name));
            // The eyes count as closed while blend shape 0, 3 or 4 has weight 100 or more.
            if (new[] { 0, 3, 4 }.Any(i => GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(i) >= 100))
                now += " (eyes closed)";
            if (now != seen)
                Console.WriteLine("[Shown] " + ((seen = now) == "" ? "-" : now.Trim()));
            // The pet itself is added to the list, so its own resting place is printed too.
            foreach (GameObject g in Props.Append(gameObject))
                places.See("[At] " + g.name, g.activeInHierarchy, g.transform.position);
            foreach (AimIK ik in GetComponentsInChildren<AimIK>())
                places.See("[IK] " + ik.name + " target", true, ik.solver.IKPosition);
        }
    }

    // Prints "label place" when a shown thing's place comes to rest (the same three frames running) other than the
    // one last printed (at first, where it was built).
    class Places
    {
        /// <summary>
        /// Per label: [0] is the latest place, [1] the one before it, and [2] the last printed.
        /// </summary>
        readonly Dictionary<string, Vector3[][]> seen = new Dictionary<string, Vector3[][]>();

        public void See(string label, bool shown, params Vector3[] place)
        {
            Vector3[][] s;
            if (!seen.TryGetValue(label, out s))
                seen[label] = s = new[] { place, place, place };
            else if (shown && place.SequenceEqual(s[0]) && place.SequenceEqual(s[1]) && !place.SequenceEqual(s[2]))
                Console.WriteLine(label + " " + string.Join(" ", s[2] = place));
            // Shifts the history every call, even when the thing is hidden. SequenceEqual compares
            // with exact Vector3 equality.
            s[1] = s[0];
            s[0] = place;
        }
    }

    // The room's stack of boxes; prints their places when they come to rest somewhere new.
    class Boxes : MonoBehaviour
    {
        readonly Places places = new Places();

        void LateUpdate()
        {
            // All box positions go under one label, so the stack prints only when every box has
            // settled.
            places.See("[Boxes]", true, GetComponentsInChildren<BoxTrriger>().Select(b => b.transform.position).ToArray());
        }
    }

    static GameObject Obj(string name, GameObject parent, float x, float y, float z, bool active = true)
    {
        GameObject g = new GameObject(name);
        // Parenting happens first, so the given coordinates stay world coordinates.
        if (parent)
            g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    // A mover with its path from x to the pet and its hidden prop.
    static T Mover<T>(GameObject pet, string prop, float x) where T : MonoBehaviour
    {
        // The mover is named after its type and starts at (x,1,0) under the pet.
        GameObject g = Obj(typeof(T).Name, pet, x, 1, 0);
        DOTweenPath path = g.AddComponent<DOTweenPath>();
        path.autoPlay = false;
        // The path rises to height 2 halfway and ends just in front of the pet; for x 3 the points
        // are (1.5,2,-1) and (0.3,1,-0.5).
        path.wps.AddRange(new[] { new Vector3(x / 2, 2, -1), new Vector3(0.3f, 1, -0.5f) });
        T mover = g.AddComponent<T>();
        // The null-conditional skips types that have no such public field.
        typeof(T).GetField("Path1")?.SetValue(mover, path);
        typeof(T).GetField("StartPosition")?.SetValue(mover, g.transform.position);
        if (prop != null)
            typeof(T).GetFields().First(f => f.FieldType == typeof(Transform)).SetValue(mover, Obj(prop, g, x, 1, 0, false).transform);
        return mover;
    }

    /// <summary>
    /// Six mono clips, name1 to name6, each 66150 samples at 44100 Hz, which is 1.5 seconds.
    /// </summary>
    static AudioClip[] Clips(string name) => Enumerable.Range(1, 6).Select(i => AudioClip.Create(name + i, 66150, 1, 44100, false)).ToArray();

    static GameObject Pet(Type type, Camera main, Camera temp)
    {
        GameObject go = Obj("Player", null, 0, 0, 0, false);
        go.AddComponent<Animator>().SetState("Idle", "Idle");
        PlayerAniController p = go.AddComponent<PlayerAniController>();
        p.CurrentPlayerType = type;
        // Only the giraffe starts outdoors; every other pet starts in the living room.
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
            // Head at y 1.6, belly at 0.7, feet at x ±0.6 and y 0.2, body at 1.1.
            GameObject c = Obj(parts[i], go, new[] { 0, 0, -0.6f, 0.6f, 0 }[i], new[] { 1.6f, 0.7f, 0.2f, 0.2f, 1.1f }[i], 0);
            c.layer = LayerMask.NameToLayer("AniPlayer");
            // The body collider (i 4) is 2 wide and the others 0.5.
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
            // hitReaction is a private field, so it is set through reflection.
            p.GetType().GetField("hitReaction", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, go.AddComponent<HitReaction>());
            // The walk path is replaced by a loop out to (2,0,0), on to (2,0,2) and back to the
            // origin.
            Mover<MovePlayer>(go, null, 2).Path1.wps = new[] { new Vector3(2, 0, 0), new Vector3(2, 0, 2), Vector3.zero }.ToList();
            MoveCamera fly = Mover<MoveCamera>(go, null, 4);
            fly.MainCameraSet = main;
            fly.TempCameraSet = temp;
            GameObject hand = Obj("RightHand", go, 0.5f, 1, 0);
            MoveApple apple = Mover<MoveApple>(go, null, 2);
            // The apple starts hidden in RightHand at world (2,1,0); the Mouth target sits at
            // (0,1.5,-0.5).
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
            // The mover's object holds the one path that Mover added.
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
            // The giraffe's camera target and pond sit at the root, outside the pet.
            p.CameraTargetTrans = Obj("Pond view", null, 3, 1, -3).transform;
            p.playerWaterTrans = Obj("Pond", null, 3, 0, 0).transform;
        }
        PetGraph graph = go.AddComponent<PetGraph>();
        graph.Events = Toys(type, go, p);
        // Every descendant still inactive at this point counts as a prop, including nested ones
        // such as Splash and Apple; colliders and movers are active and left out.
        graph.Props = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(g => g != go && !g.activeSelf).ToArray();
        return go;
    }

    // The toys of the basset, seal and giraffe prefabs with their controllers and aims; returns the events of their
    // action clips (action 3 has no toy; the seal's ring is hidden by SealToyAnimationEnd at its clip's event).
    static string[] Toys(Type type, GameObject go, PlayerAniController p)
    {
        // Types with no toys return no events.
        string[] events = { };
        if (type == Type.Basset)
        {
            BassetAnimatedToysControler toys = go.AddComponent<BassetAnimatedToysControler>();
            toys.gameobjA = Obj("Frisbee", go, 2, 0, -1, false);
            toys.gameobjA.AddComponent<Animator>();
            toys.gameobjB = Obj("Footprints", go, 0, 0, -0.5f, false);
            toys.gameobjD = Obj("Hole", go, 0.6f, 0, -0.8f, false);
            toys.ball_posA1 = Obj("Mouth", go, 0, 1.3f, -0.6f).transform;
            toys.ball_posA31 = Obj("FrisbeeDrop", go, 0.8f, 0, -1.2f).transform;
            toys.ball_posA41 = Obj("FrisbeeThrow", go, -1.5f, 0, -1.5f).transform;
            AimMove aim = toys.gameobjA.AddComponent<AimMove>();
            aim.aimIK = Obj("HeadAim", go, 0, 1.6f, 0).AddComponent<AimIK>();
            aim.pin = toys.gameobjA.transform;
            events = new[] { "action1 0 ActionA1", "action1 1.5 ActionA2", "action1 4 ActionA3", "action1 5.2 ActionA4", "action1 6 HideActionA",
                "action2 0 ActionB", "action2 6 HideActionB", "action4 0.5 ActionD", "action4 6 HideActionD" };
        }
        else if (type == Type.Seal)
        {
            SealAnimatedToysControler toys = go.AddComponent<SealAnimatedToysControler>();
            // One Rock at the root is shared by the pet controller and the toy controller.
            p.other = toys.other = Obj("Rock", null, 1.2f, 0, 0.5f).transform;
            toys.playerAni = go.GetComponent<Animator>();
            toys.gameobjA = Obj("Ball", go, -1.2f, 0.2f, -1, false);
            toys.gameobjA.AddComponent<Animator>();
            toys.gameobjB = Obj("Ring", go, -1.2f, 0.2f, -1, false);
            toys.gameobjD = Obj("Pool", go, 0, 0, 0, false);
            toys.actionD_water = Obj("Splash", toys.gameobjD, 0, 0.3f, 0, false);
            toys.Fish = Obj("RewardFish", go, 0, 1.2f, -0.7f, false);
            // The nose serves as the ball's body parent, its first position and the path for
            // action B.
            toys.ball_body_parent = toys.ball_posA1 = toys.actionB_path = Obj("Nose", go, 0, 1.3f, -0.6f).transform;
            toys.ball_out_parent = go.transform;
            toys.ball_posA51 = Obj("BallBounce", go, 0.6f, 0.2f, -1.2f).transform;
            toys.ball_posA52 = Obj("BallRest", go, 1.2f, 0.2f, -1).transform;
            toys.action_4 = Obj("PoolSpot", null, -1.5f, 0, 1).transform;
            go.AddComponent<SealToyAnimationEnd>().alphabet = "B";
            AimMoveOnce look = Obj("LookAtChild", go, 0, 1, -3).AddComponent<AimMoveOnce>();
            look.aimIK = Obj("Neck", go, 0, 1, 0).AddComponent<AimIK>();
            look.pin = look.transform;
            // Seal event times stay within the 6-second action clip; action 3 has none.
            events = new[] { "action1 0 ActionA1", "action1 1.5 ActionA2", "action1 2.5 ActionA3", "action1 3 ActionA4", "action1 4 ActionA5",
                "action1 6 HideActionA", "action2 0 ActionB", "action2 3 EndAnimation", "action4 0 ActionD", "action4 2 ActionDW", "action4 6 HideActionD" };
        }
        else if (type == Type.Giraffe)
        {
            GiraffeCarrotAnim carrots = go.AddComponent<GiraffeCarrotAnim>();
            carrots.carrot1 = Obj("Carrot1", go, 0, 1.9f, -0.6f, false);
            carrots.carrot2 = Obj("Carrot2", go, 0, 1.9f, -0.6f, false);
            carrots.carrot3 = Obj("Carrot3", go, 0, 1.9f, -0.6f, false);
            // ShowChild is handled by PetGraph and the other methods by GiraffeCarrotAnim; both
            // get them because they sit on the same object.
            events = new[] { "action2 0.5 ShowChild Carrot1", "action2 2 ShowCarrot2", "action2 3.5 ShowCarrot3", "action2 6 HideAllCarrot",
                "action4 6 GiraffeEndDrinkWater" };
        }
        return events;
    }

    // The ten pets as the prefabs SmallGamePlayer/<animal> that LoadPlayer instantiates.
    internal static void Prefabs(Camera main, Camera temp)
    {
        // One pet per PlayerType value.
        foreach (Type type in Enum.GetValues(typeof(Type)))
        {
            GameObject pet = Pet(type, main, temp);
            // Dog is stored as Labrador and Dalmation as Dalmatian; other types keep their enum
            // names.
            EngineHost.RegisterAsset("SmallGamePlayer/" + type.ToString().Replace("Dog", "Labrador").Replace("Dalmation", "Dalmatian"), pet);
            // Activated only after registration, once all fields are set.
            pet.SetActive(true);
        }
    }

    [Scene("pet")]
    public static void Build()
    {
        // Logs the product name, since LoadPlayer picks the pet by it.
        Debug.Log("[Pet] " + Application.productName);
        GameObject cam = Obj("Main Camera", null, 0, 1, -5, false);
        cam.tag = "MainCamera";
        Camera main = cam.AddComponent<Camera>();
        cam.AddComponent<LivingRoomCameraController>();
        // In this scene a click sends GiveBoxForce instead of Interact.
        cam.AddComponent<FurnitureScene.ClickTrigger>().Method = "GiveBoxForce";
        cam.SetActive(true);
        Prefabs(main, Obj("Fly Camera", null, 4, 1, 0).AddComponent<Camera>());
        Obj("Room", null, 0, 0, 0).AddComponent<LoadPlayer>();
        // The stack stays inactive until all three boxes are added.
        GameObject boxes = Obj("Boxes", null, -2.6f, 0, 0, false);
        boxes.AddComponent<BoxControler>();
        boxes.AddComponent<Boxes>();
        for (int i = 0; i < 3; i++)
        {
            // Boxes stand at y 0.3, 0.8 and 1.3; the 0.5 spacing equals their size, so each
            // touches the next.
            GameObject box = Obj("Box" + i, boxes, -2.6f, 0.3f + i * 0.5f, 0);
            box.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            // Gravity is off, so the boxes hold their places until moved.
            box.AddComponent<Rigidbody>().useGravity = false;
            box.AddComponent<BoxTrriger>();
        }
        boxes.SetActive(true);
    }
}
