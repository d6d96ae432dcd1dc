/*
 * Exercises the furniture look chooser of a room: tapping a sofa's Interactable runs its reaction
 * collection, whose furniture reaction opens the info panel, previews looks, sells locked ones and
 * saves the chosen one. Build wires a minimal room by hand and keeps its parts in the fields that
 * the Shown, Panel and Buy probes read. Begin clears the static flags and singletons that would
 * otherwise carry over between tests. Tests call Begin before Build, or Open for both plus a tap,
 * then drive the panel buttons, input events or EngineHost time, and check the sofa's material,
 * the panel and saved prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static FurnitureScene;
using static HomeScene;

public class FurnitureTests
{
    /// <summary>
    /// Parts of the room most recently made by Build; a second Build call replaces them, which
    /// AChosenLookIsSavedAndRestored relies on to read the new sofa.
    /// </summary>
    UIFurnitureInfo info;
    MeshRenderer sofa;
    Interactable interactable;
    LivingRoomUIController room;
    KitchenUIController kitchen;
    LivingRoomCameraController cam;
    UIFurnitureButtonCollection buttons;

    // An empty scene; statics of the room's own classes outlive EngineHost.Reset.
    static void Begin()
    {
        EngineHost.Reset();
        // IsMouseOverUI left true blocks taps, as NoTapWhileOverTheUIOrDancing shows, so all three
        // flags are cleared together and no test starts mid-drag or with a panel flag set.
        UIMaskEvent.IsMouseOverUI = UIMaskEvent.IsCognizeUIShow = LivingRoomCameraController.isDrag = false;
        LivingRoomCameraController.main = null;
        LivingRoomUIController.Instance = null;
        KitchenUIController.Instance = null;
        UIHUD.instance = null;
        BathRoomUIControl.instance = null;
    }

    /// <summary>
    /// Probes: the sofa's current material name, whether the furniture panel is open, and the buy
    /// button's price label, or null while that button is hidden for an unlocked look.
    /// </summary>
    string Shown => sofa.sharedMaterial.name;
    bool Panel => info.panelfurniture.activeSelf;
    string Buy => info.buttonbuy.activeSelf ? info.buttonbuy.transform.FindChild("Label").GetComponent<UILabel>().text : null;

    // A living room (camera, room button, furniture panel) and a sofa whose looks are Grey (saved), Red
    // (locked, 50 coins) and Blue; its collection reacts with the furniture reaction and `extra`.
    GameObject Build(bool withButton, params Reaction[] extra)
    {
        // The root is switched on only at the end, so the components' start-up code runs once
        // every field below is set.
        GameObject root = Make("Room", null, false);
        GameObject c = Make("MainCamera", root.transform);
        // The MainCamera tag is what Unity's Camera.main looks up.
        c.tag = "MainCamera";
        c.transform.position = new Vector3(0, 1, -10);
        c.AddComponent<Camera>();
        cam = c.AddComponent<LivingRoomCameraController>();
        GameObject ui = Make("UIRoot", root.transform);
        ui.AddComponent<UICamera>().GetComponent<Camera>().orthographic = true;
        room = Make("RoomUI", ui.transform).AddComponent<LivingRoomUIController>();
        room.BackOutButton = Make("BackOut", room.transform);
        kitchen = Make("KitchenUI", ui.transform).AddComponent<KitchenUIController>();
        kitchen.BackOutButton = Make("BackOut", kitchen.transform);
        info = Make("FurnitureUI", ui.transform).AddComponent<UIFurnitureInfo>();
        info.panelfurniture = Make("Panel", info.transform, false);
        info.label_name = Make("Name", info.panelfurniture.transform).AddComponent<UILabel>();
        info.buttonselect = Make("Ok", info.panelfurniture.transform, false);
        info.buttonbuy = Make("Buy", info.panelfurniture.transform, false);
        Make("Label", info.buttonbuy.transform).AddComponent<UILabel>();
        buttons = Make("Buttons", ui.transform).AddComponent<UIFurnitureButtonCollection>();
        buttons.uifurnitureinfo = info;
        GameObject s = Make("Sofa", root.transform);
        sofa = s.AddComponent<MeshRenderer>();
        ReplacFurnitureReaction replace = ScriptableObject.CreateInstance<ReplacFurnitureReaction>();
        replace.replacefurnitureparent = s;
        // Order matters: previews step through these indexes, 0 Grey, 1 Red, 2 Blue, and wrap at
        // either end.
        replace.furnituredatas = new[] { Look("Grey", 0, true, true), Look("Red", 50, false, false), Look("Blue", 0, true, false) };
        // Only with withButton does the reaction get a furniture button under the collection; the
        // button test's Single expects exactly one bound button.
        if (withButton)
            replace.uifurniturebutton_source = Make("Button", buttons.transform, false).AddComponent<UIFurnitureButton>();
        ReactionCollection reactions = s.AddComponent<ReactionCollection>();
        // The furniture reaction always comes first, ahead of any extra reactions.
        reactions.reactions = new Reaction[] { replace }.Concat(extra).ToArray();
        interactable = s.AddComponent<Interactable>();
        interactable.defaultReactionCollection = reactions;
        root.SetActive(true);
        // One frame lets the new components initialise before a test taps.
        EngineHost.Step();
        return root;
    }

    void Open()
    {
        Begin();
        Build(false);
        // The tap opens the panel on the saved Grey look.
        interactable.Interact();
    }

    [Fact]
    public void TapRunsEveryReactionKindDelayedOnesAfterTheirDelay()
    {
        Begin();
        // A real scene is loaded first so the scene reaction has a previous scene name to record.
        SceneManager.LoadScene("LivingRoom");
        EngineHost.Step();
        // The pet stays inactive until all its components are added.
        GameObject pet = Make("Pet", null, false);
        Animator anim = pet.AddComponent<Animator>();
        AudioSource audio = pet.AddComponent<AudioSource>();
        SoundControl dance = pet.AddComponent<SoundControl>();
        dance.enabled = false;
        GameObject toy = Make("Toy", pet.transform, false);
        pet.SetActive(true);
        AnimationReaction a = ScriptableObject.CreateInstance<AnimationReaction>();
        a.animator = anim;
        a.trigger = "Sit";
        AudioReaction au = ScriptableObject.CreateInstance<AudioReaction>();
        au.audioSource = audio;
        au.audioClip = AudioClip.Create("creak", 44100, 1, 44100, false);
        BehaviourReaction b = ScriptableObject.CreateInstance<BehaviourReaction>();
        b.behaviour = dance;
        b.enabledState = true;
        GameObjectReaction g = ScriptableObject.CreateInstance<GameObjectReaction>();
        g.gameObject = toy;
        g.activeState = true;
        // The four kinds wait half a second; the scene reaction keeps its default delay, and its
        // switch is already seen at 0.4 s.
        a.delay = au.delay = b.delay = g.delay = 0.5f;
        SceneReaction sc = ScriptableObject.CreateInstance<SceneReaction>();
        sc.ToSceneName = "SmallGamesScene";
        // Both survive the scene switch because the delayed reactions still act on them
        // afterwards.
        Object.DontDestroyOnLoad(Build(false, a, au, b, g, sc));
        Object.DontDestroyOnLoad(pet);

        interactable.Interact();
        Assert.True(Panel);
        Assert.False(room.BackOutButton.activeSelf || kitchen.BackOutButton.activeSelf);
        // At 0.4 s the scene has changed but none of the 0.5 s reactions has fired; after 0.6 s in
        // all, each of them has, and audio time above zero shows the clip playing.
        EngineHost.Run(0.4f);
        Assert.Equal("SmallGamesScene", SceneManager.GetActiveScene().name);
        Assert.Equal("LivingRoom", PlayerPrefs.GetString("PreviousScene"));
        Assert.False(anim.GetTrigger("Sit") || dance.enabled || toy.activeSelf || audio.time > 0f);
        EngineHost.Run(0.2f);
        Assert.True(anim.GetTrigger("Sit") && dance.enabled && toy.activeSelf && audio.time > 0f);
    }

    [Fact]
    public void AChosenLookIsSavedAndRestored()
    {
        Open();
        // Two steps right move the preview from Grey (0) through Red (1) to Blue (2); Ok keeps it
        // and closes the panel.
        info.ButtonRight();
        info.ButtonRight();
        info.ButtonOk();
        Assert.Equal("Blue", Shown);
        Assert.False(Panel);
        // A second room, built without Begin, reads the saved look when its sofa starts, so it
        // shows Blue too.
        Build(false);
        Assert.Equal("Blue", Shown);
    }

    [Fact]
    public void TheFurnitureButtonSitsOverTheSofaAndOpensItsInfo()
    {
        Begin();
        Build(true);
        // The one button bound to the sofa's reaction is placed after Build's frame at x 0, like
        // the sofa and camera, and below y 0.
        UIFurnitureButton button = buttons.GetComponentsInChildren<UIFurnitureButton>(true).Single(x => x.GetReplaceFurnitureReaction() != null);
        Assert.Equal(0f, button.transform.position.x, 3);
        Assert.True(button.transform.position.y < 0f);
        // The button must be shown before its click opens the panel on the saved look.
        buttons.ShowFurnitureButton();
        button.ButtonClick();
        Assert.True(Panel);
        Assert.Equal("Grey", info.label_name.text);
    }

    [Fact]
    public void FurnitureDataKeepsItsFlagsPerFurniture()
    {
        EngineHost.Reset();
        // No room is needed: the flags live with FurnitureData and are read back by Init.
        FurnitureData red = Look("Red", 50, false, false);
        // The saved unlock key overrides the locked flag passed to Look once Init runs.
        PlayerPrefs.SetInt("Furniture_Red_Unlock", 1);
        red.Init();
        Assert.True(red.furniture_is_unlick);
        Assert.False(red.furniture_is_slelect);
        red.SetFurnitreIsSelect(true);
        // A fresh instance with the same name picks the selection up in Init, while a differently
        // named one stays unselected.
        FurnitureData again = Look("Red", 50, false, false);
        again.Init();
        Assert.True(again.furniture_is_slelect);
        Assert.False(Look("Blue", 0, false, false).furniture_is_slelect);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(3)]
    public void NoTapWhileOverTheUIOrDancing(int gate)
    {
        Begin();
        Build(false);
        // Gate 0 sets only the mouse-over-UI flag, gate 3 only a dancing SoundControl; either one
        // alone keeps the tap from opening the panel or hiding the back-out buttons.
        UIMaskEvent.IsMouseOverUI = gate == 0;
        Make("Dance", null).AddComponent<SoundControl>().IsDance = gate == 3;
        interactable.Interact();
        EngineHost.Step();
        Assert.False(Panel);
        Assert.True(room.BackOutButton.activeSelf && kitchen.BackOutButton.activeSelf);
    }

    [Fact]
    public void ACameraDragEndingOverTheSofaIsNoTapButATapIs()
    {
        Begin();
        // Uses the full FurnitureScene layout so screen coordinates reach the sofa; Host.Execute
        // feeds scripted input.
        FurnitureScene.Build();
        EngineHost.Step();
        GameObject panel = Object.FindObjectOfType<UIFurnitureInfo>().panelfurniture;
        // A drag released at 700,300 ends on the sofa but counts as camera movement, not a tap; a
        // plain tap at that point opens the panel.
        Host.Execute("drag 500 300 700 300");
        Assert.False(panel.activeSelf);
        Host.Execute("tap 700 300");
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void NoTapWhileTheFactPanelShows()
    {
        Begin();
        Build(false);
        GameObject fact = Make("CognizeInfo", null, false);
        fact.AddComponent<UICognizeInfo>();
        fact.SetActive(true);
        // While an active UICognizeInfo exists the tap is ignored; once it is deactivated the same
        // tap opens the panel.
        interactable.Interact();
        Assert.False(Panel);
        fact.SetActive(false);
        interactable.Interact();
        Assert.True(Panel);
    }

    [Fact]
    public void ThePreviewWrapsAroundBothWays()
    {
        Open();
        // Left from the first look wraps to the last and updates both the material and the name
        // label; right from the last wraps back to the first.
        info.ButtonLeft();
        Assert.Equal("Blue", Shown);
        Assert.Equal("Blue", info.label_name.text);
        info.ButtonRight();
        Assert.Equal("Grey", Shown);
    }

    [Fact]
    public void ALockedLookShowsItsPriceInsteadOfSelect()
    {
        Open();
        // Grey is unlocked, so Select shows and Buy is hidden; Red is locked, so Buy shows its
        // price and Select hides.
        Assert.True(info.buttonselect.activeSelf);
        Assert.Null(Buy);
        info.ButtonRight();
        Assert.Equal("Red", Shown);
        Assert.Equal("50", Buy);
        Assert.False(info.buttonselect.activeSelf);
    }

    [Fact]
    public void BuyingNeedsTheCoinsAndUnlocksTheLookForGood()
    {
        Open();
        // Coins start at zero after the reset: 49 is one short, so Buy changes nothing; adding 31
        // makes 80, and buying leaves 80 − 50 = 30, swaps Buy for Select and saves the unlock key.
        PlayerPrefsKey.AddGameCoins(49);
        info.ButtonRight();
        info.ButtonBuy();
        Assert.Equal(49, PlayerPrefsKey.GetGameCoins());
        Assert.Equal("50", Buy);
        PlayerPrefsKey.AddGameCoins(31);
        info.ButtonBuy();
        Assert.Equal(30, PlayerPrefsKey.GetGameCoins());
        Assert.Null(Buy);
        Assert.True(info.buttonselect.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Furniture_Red_Unlock"));
    }

    [Fact]
    public void ClosingWithoutOkRestoresTheSavedLookAndTheRoom()
    {
        Open();
        info.ButtonLeft();
        // While the panel is open the mouse-over-UI flag is set, so a mouse drag from 600 to 400
        // leaves the camera at x 0.
        Assert.True(UIMaskEvent.IsMouseOverUI);
        EngineHost.MouseDown(600, 300);
        EngineHost.Step();
        EngineHost.MouseMove(400, 300);
        EngineHost.Step();
        Assert.Equal(0f, cam.transform.position.x);
        // Hiding the button collection closes without Ok: the Blue preview reverts to the saved
        // Grey, the panel closes, the back-out buttons return and the flag clears.
        buttons.HideFurnitureButton();
        Assert.Equal("Grey", Shown);
        Assert.False(Panel);
        Assert.True(room.BackOutButton.activeSelf && kitchen.BackOutButton.activeSelf);
        Assert.False(UIMaskEvent.IsMouseOverUI);
        // With the button still held, moving on to 200 now drags the camera, shifting it to
        // positive x.
        EngineHost.MouseMove(200, 300);
        EngineHost.Step();
        Assert.True(cam.transform.position.x > 0f);
    }
}
