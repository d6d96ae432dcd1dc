using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first-run guide: `guide` opens SceneGuideOutDoor; each guide scene has the UIGuide with the five room
/// buttons (those of the rooms reached so far shown) and the step hints. `click Guide OutDoorStep1` (then
/// kitchenroomStep1, LivingroomStep1, BathroomStep1, BedroomStep1) fills that room's bar; `click Guide
/// Open…Scene` goes on; `click Guide Report` prints what is shown.
/// </summary>
public static class GuideScene
{
    static readonly string[] Scenes = { "SceneGuideOutDoor", "SceneGuideKitchen", "SceneGuideLivingRoom", "SceneGuideBathroom", "SceneGuideBedRoom" };

    public class Reporter : MonoBehaviour
    {
        public void Report()
        {
            UIGuide g = GetComponent<UIGuide>();
            string s = "[Guide] " + SceneManager.GetActiveScene().name;
            foreach (Transform b in new[] { g.button_outdoor, g.button_kitchenroom, g.button_indoor, g.button_bathroom, g.button_bedroom })
                if (b.gameObject.activeSelf)
                    s += " | " + b.name + " " + (b.FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount * 100f).ToString("0", CultureInfo.InvariantCulture) + "%";
            foreach (Transform t in transform)
                if (t.gameObject.activeSelf && t.name.Contains("_"))
                    s += " | " + t.name;
            Debug.Log(s);
        }
    }

    [Scene("guide")]
    public static void Start()
    {
        SceneManager.LoadScene(Scenes[0]);
    }

    [Scene("SceneGuideOutDoor")]
    [Scene("SceneGuideKitchen")]
    [Scene("SceneGuideLivingRoom")]
    [Scene("SceneGuideBathroom")]
    [Scene("SceneGuideBedRoom")]
    public static void Build()
    {
        int step = System.Array.IndexOf(Scenes, SceneManager.GetActiveScene().name);
        GameObject root = HomeScene.Make("Guide", null, false);
        root.AddComponent<AudioSource>();
        UIGuide g = root.AddComponent<UIGuide>();
        root.AddComponent<Reporter>();
        Transform t = root.transform;
        g._player_animator = HomeScene.Make("Player").AddComponent<Animator>();
        string[] names = { "OutDoor", "Kitchen", "LivingRoom", "BathRoom", "BedRoom" };
        Transform[] buttons = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            buttons[i] = HomeScene.Bar(names[i], t, g.OnFillFinished, null, i <= step);
            if (i < step)
                buttons[i].FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount = 1f;
        }
        g.button_outdoor = buttons[0];
        g.button_kitchenroom = buttons[1];
        g.button_indoor = buttons[2];
        g.button_bathroom = buttons[3];
        g.button_bedroom = buttons[4];
        g.ourdoor_fingerstep = HomeScene.Make("OutDoor_finger", t, step == 0);
        g.ourdoor_step1 = HomeScene.Make("OutDoor_step1", t, step == 0);
        g.ourdoor_step2 = HomeScene.Make("OutDoor_step2", t, false);
        g.kitchenroom_finger = HomeScene.Make("Kitchen_finger", t, step == 1);
        g.kitchenroom_step1 = HomeScene.Make("Kitchen_step1", t, step == 1);
        g.kitchenroom_step2 = HomeScene.Make("Kitchen_step2", t, false);
        g.Livingroom_finger = HomeScene.Make("LivingRoom_finger", t, step == 2);
        g.Livingroom_step1 = HomeScene.Make("LivingRoom_step1", t, step == 2);
        g.Livingroom_step2 = HomeScene.Make("LivingRoom_step2", t, false);
        g.Bathroom_finger = HomeScene.Make("BathRoom_finger", t, step == 3);
        g.Bathroom_step1 = HomeScene.Make("BathRoom_step1", t, false);
        g.Bedroom_finger = HomeScene.Make("BedRoom_finger", t, step == 4);
        g.Bedroom_step1 = HomeScene.Make("BedRoom_step1", t, step == 4);
        g.Bedroom_fingerstep1 = HomeScene.Make("BedRoom_fingerstep1", t, step == 4);
        root.SetActive(true);
    }
}
