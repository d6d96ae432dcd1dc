/*
 * Opens the first guide scene, and for each guide scene builds an inactive Guide root holding
 * UIGuide, its five room bars and its hint objects, then switches it on. The active scene's index
 * in Scenes, called the step, decides which bars are visible, which are already full and which
 * hints start shown. Reporter reads the same UIGuide fields back and logs the active ones.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first-run guide: `guide` opens SceneGuideOutDoor; each guide scene has the UIGuide with the buttons of the
/// rooms reached so far and the step hints. `click Guide Report` prints what is shown.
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
                    s += " | " + b.name + " " + (int)(b.FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount * 100f + 0.5f) + "%";
            // Only active children whose names contain "_" are listed, which picks the hint
            // objects and leaves out the room bars.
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
        // The step is the scene's position in Scenes, so SceneGuideLivingRoom gives 2. A scene
        // missing from the list gives -1, and then no bar and no hint is shown.
        int step = System.Array.IndexOf(Scenes, SceneManager.GetActiveScene().name);
        GameObject root = HomeScene.Make("Guide", null, false);
        root.AddComponent<AudioSource>();
        UIGuide g = root.AddComponent<UIGuide>();
        root.AddComponent<Reporter>();
        Transform t = root.transform;
        string[] names = { "OutDoor", "Kitchen", "LivingRoom", "BathRoom", "BedRoom" };
        Transform[] buttons = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // A bar is visible for every room up to and including the current one; with step 2
            // that is OutDoor, Kitchen and LivingRoom.
            buttons[i] = HomeScene.Bar(names[i], t, g.OnFillFinished, null, i <= step);
            // Rooms before the current one start full; the current room's bar starts empty, with
            // UIGuide.OnFillFinished attached to its fill tween.
            if (i < step)
                buttons[i].FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount = 1f;
        }
        g.button_outdoor = buttons[0];
        g.button_kitchenroom = buttons[1];
        g.button_indoor = buttons[2];
        g.button_bathroom = buttons[3];
        g.button_bedroom = buttons[4];
        // Hint objects as "<room step that shows it at start, - for none><UIGuide field>".
        string[] hints = { "0ourdoor_fingerstep", "0ourdoor_step1", "-ourdoor_step2", "1kitchenroom_finger", "1kitchenroom_step1",
            "-kitchenroom_step2", "2Livingroom_finger", "2Livingroom_step1", "-Livingroom_step2", "3Bathroom_finger", "-Bathroom_step1",
            "4Bedroom_finger", "4Bedroom_step1", "4Bedroom_fingerstep1" };
        foreach (string h in hints)
            typeof(UIGuide).GetField(h.Substring(1)).SetValue(g, HomeScene.Make(h.Substring(1), t, h[0] - '0' == step));
        root.SetActive(true);
    }
}
