/*
 * Drives the home, guide and related scenes through their HUD, guide and room controllers,
 * checking care values, levels and coins, scene switches, build-specific behaviour picked by
 * bundle identifier, and ad or link calls seen as lines of captured console output. Open resets
 * the engine, the static counters and singletons, seeds PlayerPrefs, then loads a scene whose
 * contents come from the Host.Scenes method matching the loaded scene name. Tests then call
 * controller methods or advance EngineHost time, and read state through the small helpers for room
 * buttons, the ad count and the active scene name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Captured console output; ad, quit and URL calls are checked as lines in it.
    /// </summary>
    StringWriter output;

    // Loads an example scene after saving the given key, value pairs.
    void Open(string scene, params object[] prefs)
    {
        EngineHost.Reset();
        EngineHost.productName = "Talking Labrador";
        EngineHost.bundleIdentifier = "com.example.labrador";
        // Static counters and singletons are set back by hand before each test; the ad interval
        // trace below starts from these values.
        PlayerPrefsKey.changeRoomNumber = 0;
        PlayerPrefsKey.changeRoomShowAdsNumber = 1;
        PlayerPrefsKey.IsFirstLoad = true;
        MobileAdsManager.main = null;
        UIHUD.instance = null;
        UIUpgrade.instance = null;
        PLayerStateManager.instance = null;
        BathRoomUIControl.instance = null;
        OutDoorUIController.instance = null;
        // prefs alternates key and value: an int value is stored with SetInt and anything else is
        // cast to float, so a double literal or an odd count throws.
        for (int i = 0; i < prefs.Length; i += 2)
        {
            if (prefs[i + 1] is int)
                PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
            else
                PlayerPrefs.SetFloat((string)prefs[i], (float)prefs[i + 1]);
        }
        output = new StringWriter();
        Console.SetOut(output);
        // Each loaded scene whose name has a builder in Host.Scenes is populated by invoking that
        // static, parameterless method.
        SceneManager.sceneLoaded += (s, m) =>
        {
            MethodInfo build;
            if (Host.Scenes.TryGetValue(s.name, out build))
                build.Invoke(null, null);
        };
        SceneManager.LoadScene(scene);
        EngineHost.Step();
        EngineHost.Step();
    }

    /// <summary>
    /// Helpers for a HUD or guide room button: Fill reads its progress sprite, Low tells whether
    /// its low-value background shows, and Ads counts the interstitial lines printed so far.
    /// </summary>
    static GameObject Child(Transform button, string name) { return button.FindChild(name).gameObject; }
    static float Fill(Transform button) { return Child(button, "SpriteProgress").GetComponent<UISprite>().fillAmount; }
    static bool Low(Transform button) { return Child(button, "SpriteProgressBg").activeSelf; }
    int Ads() { return output.ToString().Split('\n').Count(l => l.Trim() == "[Ad] interstitial"); }
    static string Scene() { return SceneManager.GetActiveScene().name; }

    [Fact]
    public void HudShowsCareAndSwitchesRooms()
    {
        // Hunger 25 gives a 0.25 fill, a low highlight and a 25% label that hides after five
        // seconds; experience 40 fills 40/45 of the level-1 bar.
        Open("home", "StateHunger", 25f, "StateSleep", 60f, "GameCoins", 120, "GameExp", 40f);
        UIHUD hud = UIHUD.instance;
        Assert.Equal("1", hud.current_level.text);
        Assert.Equal(0.25f, Fill(hud.button_kitchenroom));
        Assert.True(Low(hud.button_kitchenroom));
        Assert.Equal("25%", Child(hud.button_kitchenroom, "CurrentValue").GetComponent<UILabel>().text);
        EngineHost.Run(5f);
        Assert.False(Child(hud.button_kitchenroom, "CurrentValue").activeSelf);
        Assert.Equal(40f / 45f, hud.pro_currentExp.fillAmount, 3);

        // Opening the bedroom puts the outdoor camera back at x 0 and swaps which camera and
        // player are active; with sleep 60 and 120 coins the full-sleep offer shows.
        hud.outdoor_camera.transform.position = new Vector3(2f, 0f, 0f);
        hud.OpenBedRoomScene();
        Assert.Equal(0f, hud.outdoor_camera.transform.position.x);
        Assert.True(hud.bedroom_camera.activeSelf && hud.bedroom_player.activeSelf);
        Assert.False(hud.outdoor_camera.activeSelf || hud.outdoor_player.activeSelf);
        Assert.False(OutDoorUIController.instance.transform.FindChild("Panel_Menu").gameObject.activeSelf);
        Assert.True(hud._panelfullsleep.activeSelf);
        // 125 matches 120 − 50 + 55: the 50 coins the offer requires, and the 55 that reaching
        // level 2 pays in LevelUpPaysTheNewLevelsRewardOnce; the level-up also opens the upgrade
        // panel.
        hud.ButtonFullSleep();
        Assert.Equal(125, PlayerPrefsKey.GetGameCoins());
        Assert.False(hud._panelfullsleep.activeSelf);
        Assert.Equal("2", hud.current_level.text);
        Assert.True(UIUpgrade.instance.panel.activeSelf);

        // Hunger 35 drops the highlight at once, while the fill and label catch up over time and
        // read 0.35 and 35% after 1.5 s.
        PLayerStateManager.instance.ChangeValueHunger(10f);
        Assert.False(Low(hud.button_kitchenroom));
        EngineHost.Run(1.5f);
        Assert.Equal(0.35f, Fill(hud.button_kitchenroom), 4);
        Assert.True(Child(hud.button_kitchenroom, "CurrentValue").activeSelf);
        Assert.Equal("35%", Child(hud.button_kitchenroom, "CurrentValue").GetComponent<UILabel>().text);
    }

    [Fact]
    public void LevelUpPaysTheNewLevelsRewardOnce()
    {
        // Experience 44 sits one short of the 45 level 1 needs; raising happy by 5 crosses it, so
        // 100 + 55 = 155 coins, and a second raise at level 2 pays nothing more.
        Open("home", "GameCoins", 100, "GameExp", 44f, "StateHappy", 50f);
        PLayerStateManager.instance.ChangeValueHappy(5f);
        Assert.Equal(2, PLayerStateManager.instance.CurrentLevel);
        Assert.Equal(155, PlayerPrefsKey.GetGameCoins());
        PLayerStateManager.instance.ChangeValueHappy(5f);
        Assert.Equal(155, PlayerPrefsKey.GetGameCoins());
    }

    [Fact]
    public void GiraffeBuildHandsTheVoiceControllerTheRoomsPet()
    {
        Open("home");
        // The bundle identifier selects the build; it is switched after the scene loads and
        // restored before the asserts, which throw on failure.
        EngineHost.bundleIdentifier = "com.example.giraffe";
        UIHUD hud = UIHUD.instance;
        hud.plc = AssistantTests.Assistant("en", new CommandData[0]);
        hud.plc.gameObject.SetActive(true);
        hud.SettingButton = new GameObject("Setting").transform;
        // The kitchen pet gets the Giraffe animation controller and a mic controller; after a
        // frame, opening the kitchen hands both to the voice controller.
        PlayerAniController ani = hud.kitchen_player.AddComponent<PlayerAniController>();
        ani.CurrentPlayerType = PlayerAniController.PlayerType.Giraffe;
        ani.CurrentScene = PlayerAniController.SceneType.Kitchen;
        AIGLMicController mic = hud.kitchen_player.AddComponent<AIGLMicController>();
        EngineHost.Step();
        hud.OpenKitchenScene();
        EngineHost.bundleIdentifier = "com.example.labrador";
        Assert.Same(ani, hud.plc._Aniset);
        Assert.Same(mic, hud.plc._micctl);
    }

    [Fact]
    public void LoadPlayerPutsThePetAtItsRoomsPlace()
    {
        // No scene is loaded: after one frame LoadPlayer alone puts a first child at its object's
        // position.
        EngineHost.Reset();
        GameObject room = new GameObject("Room");
        room.transform.position = new Vector3(3, 0, 2);
        room.AddComponent<LoadPlayer>();
        EngineHost.Step();
        Assert.Equal(new Vector3(3, 0, 2), room.transform.GetChild(0).position);
    }

    [Fact]
    public void DalmatianBuildClosesTheWeatherIndoors()
    {
        Open("home");
        // In the dalmatian build, opening the kitchen deactivates the CongnizeWeatherDal object.
        EngineHost.bundleIdentifier = "com.example.dalmatian";
        GameObject weather = new GameObject("Weather");
        weather.AddComponent<CongnizeWeatherDal>();
        UIHUD.instance.OpenKitchenScene();
        EngineHost.bundleIdentifier = "com.example.labrador";
        Assert.False(weather.activeSelf);
    }

    [Fact]
    public void GuideStepsThroughTheRoomsToGameScene()
    {
        Open("guide");
        // The guide visits these five rooms in order; each room's step method starts its timer,
        // and for the first four the next room's button appears only once the current button's
        // fill reaches 1 after 10.5 s.
        string[] scenes = { "SceneGuideOutDoor", "SceneGuideKitchen", "SceneGuideLivingRoom", "SceneGuideBathroom", "SceneGuideBedRoom" };
        Action<UIGuide>[] steps = { g => g.OutDoorStep1(), g => g.kitchenroomStep1(), g => g.LivingroomStep1(), g => g.BathroomStep1(), g => g.BedroomStep1() };
        Action<UIGuide>[] next = { g => g.OpenKitchenScene(), g => g.OpenLivingRoomScene(), g => g.OpenBathRoomScene(), g => g.OpenBedRoomScene() };
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(scenes[i], Scene());
            UIGuide g = UIGuide.instance;
            Transform[] buttons = { g.button_outdoor, g.button_kitchenroom, g.button_indoor, g.button_bathroom, g.button_bedroom };
            steps[i](g);
            // Only the outdoor step is also checked to hide its step-one prompt.
            if (i == 0)
                Assert.False(g.ourdoor_step1.activeSelf);
            if (i < 4)
            {
                Assert.False(buttons[i + 1].gameObject.activeSelf);
                EngineHost.Run(10.5f);
                Assert.Equal(1f, Fill(buttons[i]));
                Assert.True(buttons[i + 1].gameObject.activeSelf);
                next[i](g);
                EngineHost.Step();
            }
        }
        // After the bedroom step the guide is still unmarked; 10.5 s later it loads GameScene and
        // sets GameGuideIsUse to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("GameGuideIsUse"));
        EngineHost.Run(10.5f);
        Assert.Equal("GameScene", Scene());
        Assert.Equal(1, PlayerPrefs.GetInt("GameGuideIsUse"));
    }

    [Fact]
    public void GuideSkipMarksItUsed()
    {
        Open("guide");
        // Skipping reaches the same end state after a single frame.
        UIGuide.instance.ButtonSkip();
        EngineHost.Step();
        Assert.Equal("GameScene", Scene());
        Assert.Equal(1, PlayerPrefs.GetInt("GameGuideIsUse"));
    }

    [Fact]
    public void ExitPanelAndScenesGoThroughTheAdManager()
    {
        Open("home", "GameCoins", 120);
        UIHUD.instance.OpenLivingRoomScene();
        EngineHost.Step();
        LivingRoomUIController living = LivingRoomUIController.Instance;
        Assert.Equal("120", living.CoinLabel.text);
        // Escape opens the exit panel and pauses time with a time scale of 0; hiding it restores
        // 1.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(living.ExitPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        living.HideExitPanel();
        Assert.False(living.ExitPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // The count starts from this direct call; going to the small games adds none, records home
        // as the previous scene and spawns the player clone a frame later.
        MobileAdsManager.main.ShowInterstitialAds();
        Assert.Equal(1, Ads());
        living.GoToSmallGame();
        EngineHost.Step();
        Assert.Equal(1, Ads());
        Assert.Equal("SmallGamesScene", Scene());
        Assert.Equal("home", PlayerPrefs.GetString("PreviousScene"));
        EngineHost.Step();
        Assert.NotNull(GameObject.Find("Player(Clone)"));
        // Escape from the small games goes back to home and shows one interstitial.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal("home", Scene());
        Assert.Equal(2, Ads());
        // The two MathMenuUI moves together add two interstitials, 4 in all.
        new GameObject("MathMenu").AddComponent<MathMenuUI>().GoToWhackMole();
        EngineHost.Step();
        Assert.Equal("WhackMole", Scene());
        new GameObject("MathMenu").AddComponent<MathMenuUI>().BackToOutDoor();
        EngineHost.Step();
        Assert.Equal("GameScene", Scene());
        Assert.Equal(4, Ads());
        EngineHost.Step();
        UIHUD.instance.OpenKitchenScene();
        EngineHost.Step();
        Assert.Equal("120", KitchenUIController.Instance.CoinLabel.text);
        // ExitTime is deleted first so the check proves Exit wrote it along with the quit line.
        PlayerPrefs.DeleteKey("ExitTime");
        KitchenUIController.Instance.Exit();
        Assert.Contains("[Quit]", output.ToString());
        Assert.True(PlayerPrefs.HasKey("ExitTime"));

        // Picking a small game through CommonGamesControl loads it and logs a video ad line.
        SceneManager.LoadScene("SmallGamesScene");
        EngineHost.Step();
        EngineHost.Step();
        UnityEngine.Object.FindObjectOfType<CommonGamesControl>().LoadSmallGames("WhackMole");
        EngineHost.Step();
        Assert.Equal("WhackMole", Scene());
        Assert.Contains("[Ad] video 14", output.ToString());
    }

    [Fact]
    public void StrokeButtonsPlayTheBodySwipe()
    {
        // Built by hand with no scene: the pet is inactive while its animator, controller, audio
        // source and six null touch clips are added, then activated; ClickLabrador is expected to
        // set TouchType 5.
        EngineHost.Reset();
        PLayerStateManager.instance = null;
        new GameObject("Camera").AddComponent<LivingRoomCameraController>();
        GameObject pet = new GameObject("Labrador");
        pet.SetActive(false);
        Animator animator = pet.AddComponent<Animator>();
        PlayerAniController ani = pet.AddComponent<PlayerAniController>();
        ani.AudioSet = pet.AddComponent<AudioSource>();
        ani.TouchActions = new AudioClip[6];
        pet.SetActive(true);
        new GameObject("UI").AddComponent<LivingRoomUIController>().ClickLabrador();
        Assert.Equal(5, animator.GetInteger("TouchType"));
    }

    [Fact]
    public void HighlightAtThirtyOrBelow()
    {
        // Happy 30 and clean 31 sit either side of the limit: 30 or less shows the highlight, so
        // nudging each by one swaps which button is highlighted.
        Open("home", "StateHappy", 30f, "StateClean", 31f);
        UIHUD hud = UIHUD.instance;
        Assert.True(Low(hud.button_outdoor));
        Assert.False(Low(hud.button_bathroom));
        PLayerStateManager.instance.ChangeValueHappy(1f);
        PLayerStateManager.instance.ChangeValueClean(-1f);
        Assert.False(Low(hud.button_outdoor));
        Assert.True(Low(hud.button_bathroom));
    }

    [Theory]
    [InlineData(88f, 50, true)]
    [InlineData(89f, 50, false)]
    [InlineData(88f, 49, false)]
    public void FullSleepOfferNeedsSleepAtMost88And50Coins(float sleep, int coins, bool offered)
    {
        // The offer needs sleep of at most 88 and at least 50 coins; one point or one coin past
        // either limit hides it, and moving to the kitchen closes it in each case.
        Open("home", "StateSleep", sleep, "GameCoins", coins);
        UIHUD.instance.OpenBedRoomScene();
        Assert.Equal(offered, UIHUD.instance._panelfullsleep.activeSelf);
        UIHUD.instance.OpenKitchenScene();
        Assert.False(UIHUD.instance._panelfullsleep.activeSelf);
    }

    [Fact]
    public void AdIntervalGrowsByTenRoomChanges()
    {
        Open("home");
        UIHUD hud = UIHUD.instance;
        // Each change toggles between living room and kitchen and runs a frame; from Open's
        // counters, ads appear at the 11th, 31st and 61st change, so the gap grows by ten after
        // each ad.
        Func<int, int> change = n =>
        {
            for (int i = 0; i < n; i++)
            {
                if (hud.livingroom_camera.activeSelf)
                    hud.OpenKitchenScene();
                else
                    hud.OpenLivingRoomScene();
                EngineHost.Step();
            }
            return Ads();
        };
        Assert.Equal(0, change(10));
        Assert.Equal(1, change(1));
        Assert.Equal(1, change(19));
        Assert.Equal(2, change(1));
        Assert.Equal(2, change(29));
        Assert.Equal(3, change(1));
    }

    [Fact]
    public void MoreAppsShowsTheNextOfThreeThenStops()
    {
        Open("home");
        // Each round shows the next of the three more-app pages and follows its link; the fourth
        // round finds none left, so only three URLs are logged, the last for the third app, and
        // the saved index stops at 3.
        MoreAppFullScene more = UnityEngine.Object.FindObjectOfType<MoreAppFullScene>();
        for (int i = 0; i < 4; i++)
        {
            more.ShowMoreApp();
            more.ClickLink();
            if (i < 3)
                Assert.True(more.Games[i].activeSelf);
        }
        Assert.False(PlayerPrefsKey.IsFirstLoad);
        Assert.Equal(3, PlayerPrefs.GetInt("MoreAppFullIndex1"));
        string log = output.ToString();
        Assert.Equal(3, log.Split('\n').Count(l => l.StartsWith("[URL]")));
        Assert.Contains("[URL] market://details?id=com.example.moreapp3", log);
    }
}
