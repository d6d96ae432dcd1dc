using System.Globalization;
using UnityEngine;

/// <summary>
/// The pet's home (GameScene): outdoor and four rooms, each a camera with its LivingRoomCameraController and a
/// pet, the HUD with the five room bars and the exp bar, the full-sleep and level-up panels, the living room's
/// and kitchen's UI with their exit panels, the more-apps panel and the ads manager; and the small games scene.
/// `click HUD Open…Scene`, `click HUD ButtonFullSleep`, `click HUD Report` (prints what the HUD shows),
/// `click LivingRoomUI GoToSmallGame`, `key Escape`, `click MoreApp ShowMoreApp`.
/// </summary>
public static class HomeScene
{
    public class Reporter : MonoBehaviour
    {
        public void Report()
        {
            UIHUD h = GetComponent<UIHUD>();
            string s = "[HUD] level " + h.current_level.text + " exp " + Pct(h.pro_currentExp.fillAmount);
            foreach (Transform b in new[] { h.button_outdoor, h.button_kitchenroom, h.button_indoor, h.button_bathroom, h.button_bedroom })
            {
                Transform label = b.FindChild("CurrentValue");
                s += " | " + b.name + " " + Pct(b.FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount)
                    + (b.FindChild("SpriteProgressBg").gameObject.activeSelf ? " low" : "")
                    + (label.gameObject.activeSelf ? " \"" + label.GetComponent<UILabel>().text + "\"" : "");
            }
            foreach (GameObject cam in new[] { h.outdoor_camera, h.livingroom_camera, h.kitchen_camera, h.bedroom_camera, h.bathroom_camera })
                if (cam.activeSelf)
                    s += " | in " + cam.name;
            Debug.Log(s + (h._panelfullsleep.activeSelf ? " | full-sleep offer" : "") + (GameObject.Find("PanelUpgrade") ? " | level-up" : "")
                + (GameObject.Find("ExitPanel") ? " | exit panel, time x" + Time.timeScale : "") + " | coins " + PlayerPrefsKey.GetGameCoins());
        }

        static string Pct(float f)
        {
            return (f * 100f).ToString("0.#", CultureInfo.InvariantCulture) + "%";
        }
    }

    internal static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A room button with its bar: SpriteProgressBg (the low highlight), SpriteProgress (UISprite and
    /// TweenFill) and the CurrentValue label with its fading TweenAlpha.
    /// </summary>
    internal static Transform Bar(string name, Transform parent, EventDelegate.Callback filled, System.Action<GameObject> faded, bool active = true)
    {
        Transform b = Make(name, parent, active).transform;
        Make("SpriteProgressBg", b, false);
        GameObject sprite = Make("SpriteProgress", b);
        sprite.AddComponent<UISprite>().fillAmount = 0f;
        TweenFill fill = sprite.AddComponent<TweenFill>();
        fill.enabled = false;
        if (filled != null)
            fill.onFinished.Add(new EventDelegate(filled));
        GameObject label = Make("CurrentValue", b, false);
        label.AddComponent<UILabel>();
        TweenAlpha alpha = label.AddComponent<TweenAlpha>();
        alpha.enabled = false;
        alpha.to = 0f;
        if (faded != null)
            alpha.onFinished.Add(new EventDelegate(() => faded(label)));
        return b;
    }

    static GameObject Room(string name, bool active, out GameObject player)
    {
        GameObject cam = Make(name + "Camera", null, false);
        cam.transform.position = new Vector3(0, 1, -10);
        cam.AddComponent<LivingRoomCameraController>();
        player = Make(name + "Player", null, false);
        if (active)
        {
            cam.SetActive(true);
            player.SetActive(true);
        }
        return cam;
    }

    static T RoomUI<T>(string name, GameObject camera, out GameObject exitPanel) where T : MonoBehaviour
    {
        GameObject ui = Make(name, camera.transform, false);
        exitPanel = Make("ExitPanel", ui.transform, false);
        return ui.AddComponent<T>();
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
        hud._game_obj = hudObject;
        hud.outdoor_camera = Room("OutDoor", true, out hud.outdoor_player);
        hud.livingroom_camera = Room("LivingRoom", false, out hud.livingroom_player);
        hud.kitchen_camera = Room("Kitchen", false, out hud.kitchen_player);
        hud.bedroom_camera = Room("BedRoom", false, out hud.bedroom_player);
        hud.bathroom_camera = Room("BathRoom", false, out hud.bathroom_player);
        hud.bathroom_statetrgger = Make("BathStateTrigger", null, false);

        GameObject outdoorUI = Make("OutDoorUI", null, false);
        outdoorUI.AddComponent<OutDoorUIController>();
        Make("Panel_Menu", outdoorUI.transform);
        outdoorUI.SetActive(true);
        GameObject exit;
        LivingRoomUIController living = RoomUI<LivingRoomUIController>("LivingRoomUI", hud.livingroom_camera, out exit);
        living.ExitPanel = exit;
        living.CoinLabel = Make("CoinLabel", living.transform).AddComponent<UILabel>();
        living.gameObject.SetActive(true);
        KitchenUIController kitchen = RoomUI<KitchenUIController>("KitchenUI", hud.kitchen_camera, out exit);
        kitchen.ExitPanel = exit;
        kitchen.CoinLabel = Make("CoinLabel", kitchen.transform).AddComponent<UILabel>();
        kitchen.gameObject.SetActive(true);
        BathRoomUIControl bath = Make("BathRoomUI", hud.bathroom_camera.transform, false).AddComponent<BathRoomUIControl>();
        bath.buttonback = Make("ButtonBack", bath.transform, false).transform;
        bath.bathCamera = hud.bathroom_camera.GetComponent<LivingRoomCameraController>();
        bath.gameObject.SetActive(true);

        System.Action<GameObject> faded = hud.OnFinshTextValueChange;
        hud.button_outdoor = Bar("OutDoor", hudObject.transform, null, faded);
        hud.button_indoor = Bar("LivingRoom", hudObject.transform, null, faded);
        hud.button_kitchenroom = Bar("Kitchen", hudObject.transform, null, faded);
        hud.button_bathroom = Bar("BathRoom", hudObject.transform, null, faded);
        hud.button_bedroom = Bar("BedRoom", hudObject.transform, null, faded);
        hud.current_level = Make("Level", hudObject.transform).AddComponent<UILabel>();
        GameObject exp = Make("ExpBar", hudObject.transform);
        hud.pro_currentExp = exp.AddComponent<UISprite>();
        hud.pro_currentExp.fillAmount = 0f;
        exp.AddComponent<TweenFill>().enabled = false;
        hud._panelfullsleep = Make("PanelFullSleep", hudObject.transform, false);

        GameObject upgrade = Make("Upgrade", null, false);
        upgrade.AddComponent<UIUpgrade>().panel = Make("PanelUpgrade", upgrade.transform, false);
        upgrade.SetActive(true);

        GameObject more = Make("MoreApp", null, false);
        MoreAppFullScene m = more.AddComponent<MoreAppFullScene>();
        m.MorePanel = Make("MorePanel", more.transform, false);
        m.Games = new GameObject[3];
        for (int i = 0; i < 3; i++)
            m.Games[i] = Make("Game" + (i + 1), m.MorePanel.transform, false);
        more.SetActive(true);
        hudObject.SetActive(true);
    }

    public class SmallGamesReporter : MonoBehaviour
    {
        void Start()
        {
            foreach (Transform t in transform)
                Debug.Log("[SmallGames] pet " + t.name);
        }
    }

    [Scene("SmallGamesScene")]
    public static void BuildSmallGames()
    {
        Make("Ads").AddComponent<MobileAdsManager>();
        GameObject games = Make("SmallGames", null, false);
        games.AddComponent<CommonGamesControl>().AudioSet = games.AddComponent<AudioSource>();
        games.AddComponent<LoadPlayer>();
        games.AddComponent<SmallGamesReporter>();
        games.SetActive(true);
    }
}
