/*
 * Provides the Make and Bar helpers that GuideScene also uses, and builds the home scene and the
 * small games scene. The home build makes five camera-and-player pairs, with only the outdoor pair
 * active, and registers the pet prefabs through PetScene.Prefabs. Each room's UI controller is
 * parented under its room's camera, and the HUD gets its bars, level label and panels. The HUD is
 * created inactive and switched on last, once UIHUD's fields are filled. The small games build
 * puts the games control, audio, LoadPlayer and a reporter on one object that is activated only
 * after all are added.
 */
using UnityEngine;

/// <summary>
/// The home (GameScene): outdoor and four rooms (camera, the pet LoadPlayer picks), the HUD, the rooms' UI, the more-apps panel, the
/// ads manager; and the small games scene. `click HUD Report` prints the HUD.
/// </summary>
public static class HomeScene
{
    public class Reporter : MonoBehaviour
    {
        public void Report()
        {
            UIHUD h = GetComponent<UIHUD>();
            // The level label text comes first, then the experience bar as a rounded percentage.
            string s = "[HUD] level " + h.current_level.text + " exp " + Pct(h.pro_currentExp.fillAmount);
            foreach (Transform b in new[] { h.button_outdoor, h.button_kitchenroom, h.button_indoor, h.button_bathroom, h.button_bedroom })
            {
                Transform label = b.FindChild("CurrentValue");
                // "low" appears while the bar's SpriteProgressBg is active, and the quoted value
                // only while its CurrentValue label is active.
                s += " | " + b.name + " " + Pct(b.FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount)
                    + (b.FindChild("SpriteProgressBg").gameObject.activeSelf ? " low" : "")
                    + (label.gameObject.activeSelf ? " \"" + label.GetComponent<UILabel>().text + "\"" : "");
            }
            // Every active room camera is named; Build starts with only OutDoorCamera active.
            foreach (GameObject cam in new[] { h.outdoor_camera, h.livingroom_camera, h.kitchen_camera, h.bedroom_camera, h.bathroom_camera })
                if (cam.activeSelf)
                    s += " | in " + cam.name;
            // GameObject.Find only returns active objects, so the level-up and exit-panel notes
            // appear only while those panels are shown; the time scale is printed alongside the
            // exit panel.
            Debug.Log(s + (h._panelfullsleep.activeSelf ? " | full-sleep offer" : "") + (GameObject.Find("PanelUpgrade") ? " | level-up" : "")
                + (GameObject.Find("ExitPanel") ? " | exit panel, time x" + Time.timeScale : "") + " | coins " + PlayerPrefsKey.GetGameCoins());
        }

        static string Pct(float f)
        {
            // Rounds to the nearest whole percent: 0.734 gives 73.4 + 0.5 = 73.9, which is cut to
            // 73%.
            return (int)(f * 100f + 0.5f) + "%";
        }
    }

    /// <summary>
    /// The parent is set before the active state, and objects are active unless asked otherwise,
    /// unlike FurnitureScene.Make.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    // A room button: low highlight, bar (sprite, fill tween), CurrentValue (label, fade).
    internal static Transform Bar(string name, Transform parent, EventDelegate.Callback filled, System.Action<GameObject> faded, bool active = true)
    {
        Transform b = Make(name, parent, active).transform;
        Make("SpriteProgressBg", b, false);
        GameObject sprite = Make("SpriteProgress", b);
        // Every bar starts empty; GuideScene sets passed rooms to full after the call.
        sprite.AddComponent<UISprite>().fillAmount = 0f;
        TweenFill fill = sprite.AddComponent<TweenFill>();
        // The fill tween is disabled so it does not run until something enables it; when it
        // finishes it calls filled, if one was given.
        fill.enabled = false;
        if (filled != null)
            fill.onFinished.Add(new EventDelegate(filled));
        GameObject label = Make("CurrentValue", b, false);
        label.AddComponent<UILabel>();
        TweenAlpha alpha = label.AddComponent<TweenAlpha>();
        // The label fades towards alpha 0 once its tween is enabled, and the label object is
        // handed to faded at the end.
        alpha.enabled = false;
        alpha.to = 0f;
        if (faded != null)
            alpha.onFinished.Add(new EventDelegate(() => faded(label)));
        return b;
    }

    /// <summary>
    /// A room is a camera tagged MainCamera with the living-room camera controller, plus a player
    /// object with LoadPlayer; both share the same starting active state.
    /// </summary>
    static GameObject Room(string name, bool active, out GameObject player)
    {
        GameObject cam = Make(name + "Camera", null, active);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<LivingRoomCameraController>();
        player = Make(name + "Player", null, active);
        player.AddComponent<LoadPlayer>();
        return cam;
    }

    static T RoomUI<T>(string name, GameObject camera) where T : MonoBehaviour
    {
        // The UI is parented to the room's camera, so it shows and hides together with that room.
        return Make(name, camera.transform).AddComponent<T>();
    }

    [Scene("home")]
    [Scene("GameScene")]
    public static void Build()
    {
        Make("Player").AddComponent<PLayerStateManager>();
        Make("Ads").AddComponent<MobileAdsManager>();

        GameObject hudObject = Make("HUD", null, false);
        UIHUD hud = hudObject.AddComponent<UIHUD>();
        hudObject.AddComponent<Reporter>();
        hud.outdoor_camera = Room("OutDoor", true, out hud.outdoor_player);
        hud.livingroom_camera = Room("LivingRoom", false, out hud.livingroom_player);
        hud.kitchen_camera = Room("Kitchen", false, out hud.kitchen_player);
        hud.bedroom_camera = Room("BedRoom", false, out hud.bedroom_player);
        hud.bathroom_camera = Room("BathRoom", false, out hud.bathroom_player);
        hud.bathroom_statetrgger = Make("BathStateTrigger", null, false);
        // The pet prefabs use the outdoor camera as the main camera and an inactive Fly Camera as
        // the temporary one.
        PetScene.Prefabs(hud.outdoor_camera.GetComponent<Camera>(), Make("Fly Camera", null, false).AddComponent<Camera>());

        // OutDoorUI is active at the root with a Panel_Menu child, unlike the other room UIs,
        // which hang under their cameras.
        Make("Panel_Menu", Make("OutDoorUI").AddComponent<OutDoorUIController>().transform);
        LivingRoomUIController living = RoomUI<LivingRoomUIController>("LivingRoomUI", hud.livingroom_camera);
        living.ExitPanel = Make("ExitPanel", living.transform, false);
        living.CoinLabel = Make("CoinLabel", living.transform).AddComponent<UILabel>();
        KitchenUIController kitchen = RoomUI<KitchenUIController>("KitchenUI", hud.kitchen_camera);
        kitchen.ExitPanel = Make("ExitPanel", kitchen.transform, false);
        kitchen.CoinLabel = Make("CoinLabel", kitchen.transform).AddComponent<UILabel>();
        BathRoomUIControl bath = RoomUI<BathRoomUIControl>("BathRoomUI", hud.bathroom_camera);
        bath.buttonback = Make("ButtonBack", bath.transform, false).transform;
        bath.bathCamera = hud.bathroom_camera.GetComponent<LivingRoomCameraController>();

        // One delegate serves all five room bars, so every value label that finishes fading
        // reports to UIHUD.
        System.Action<GameObject> faded = hud.OnFinshTextValueChange;
        hud.button_outdoor = Bar("OutDoor", hudObject.transform, null, faded);
        hud.button_indoor = Bar("LivingRoom", hudObject.transform, null, faded);
        hud.button_kitchenroom = Bar("Kitchen", hudObject.transform, null, faded);
        hud.button_bathroom = Bar("BathRoom", hudObject.transform, null, faded);
        hud.button_bedroom = Bar("BedRoom", hudObject.transform, null, faded);
        hud.current_level = Make("Level", hudObject.transform).AddComponent<UILabel>();
        // The Exp bar is built like a room bar, but only its sprite is kept, as the experience
        // meter.
        hud.pro_currentExp = Bar("Exp", hudObject.transform, null, null).FindChild("SpriteProgress").GetComponent<UISprite>();
        hud._panelfullsleep = Make("PanelFullSleep", hudObject.transform, false);

        UIUpgrade upgrade = Make("Upgrade").AddComponent<UIUpgrade>();
        upgrade.panel = Make("PanelUpgrade", upgrade.transform, false);
        MoreAppFullScene m = Make("MoreApp").AddComponent<MoreAppFullScene>();
        m.MorePanel = Make("MorePanel", m.transform, false);
        // Three game slots start hidden under the hidden MorePanel.
        m.Games = new GameObject[3];
        for (int i = 0; i < 3; i++)
            m.Games[i] = Make("Game" + (i + 1), m.MorePanel.transform, false);
        hudObject.SetActive(true);
    }

    public class SmallGamesReporter : MonoBehaviour
    {
        void Start()
        {
            // Logs the name of the object's first child when Start runs.
            Debug.Log("[SmallGames] pet " + transform.GetChild(0).name);
        }
    }

    [Scene("SmallGamesScene")]
    public static void BuildSmallGames()
    {
        Make("Ads").AddComponent<MobileAdsManager>();
        GameObject games = Make("SmallGames", null, false);
        // The games control's audio source is added to the same object in the same statement.
        games.AddComponent<CommonGamesControl>().AudioSet = games.AddComponent<AudioSource>();
        games.AddComponent<LoadPlayer>();
        games.AddComponent<SmallGamesReporter>();
        games.SetActive(true);
    }
}
