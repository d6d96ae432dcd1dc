/*
 * Builds the English voice assistant scene in code, wiring the pet, the listening controller, the
 * actions and the UI watcher to one another. Each object is created inactive and is switched on
 * only in the last lines, after every field has been set. The speech, translation and wiki
 * components point at local servers started here and take each server's Url. The STT variable adds
 * a microphone panel, LOCALE picks the locale, and Monitor logs each change in the stop button,
 * the dance panel and the microphone status.
 */
using System.Collections.Generic;
using ICode;
using UnityEngine;

/// <summary>
/// The pet's voice assistant in English: a giraffe (PlayerAniController, AIGLMicController), the
/// Assistant object (PlayerListenController with the commands of Command.json, SpeechToText,
/// TextToSpeech, its ICode state machine), one object per action, a song list, stories, a dance
/// panel and the wiki server stand-in. `say <words>` is what the recognizer hears;
/// `click Assistant stopAllAction` is the stop button.
/// </summary>
public static class AssistantScene
{
    /// <summary>
    /// Polls three pieces of UI every LateUpdate and logs each one only when it differs from the
    /// value last logged. The stored values start as off, hidden and empty, so on the first frame
    /// only those that already differ are logged.
    /// </summary>
    public class Monitor : MonoBehaviour
    {
        public UIButton stop;
        public GameObject dancePanel;
        public UnityEngine.UI.Text micStatus;
        bool stopShown, danceShown;
        string micShown = "";

        void LateUpdate()
        {
            if (stop.isEnabled != stopShown)
            {
                stopShown = stop.isEnabled;
                Debug.Log("[UI] stop button " + (stopShown ? "on" : "off"));
            }
            if (dancePanel.activeSelf != danceShown)
            {
                danceShown = dancePanel.activeSelf;
                Debug.Log("[UI] dance panel " + (danceShown ? "shown" : "hidden"));
            }
            // micStatus stays null when no microphone panel was built; the Unity Object bool test
            // skips it then.
            if (micStatus && micStatus.text != micShown)
                Debug.Log("[UI] mic " + (micShown = micStatus.text));
        }
    }

    // Placeholder sound: silence of the given length.
    static AudioClip Clip(string name, float seconds)
    {
        // 8000 samples a second of mono: 0.5 s gives 4000 samples, and the int cast truncates any
        // fraction.
        return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
    }

    /// <summary>
    /// Creates an inactive object named after the action, adds a T tied to the controller, and
    /// gives it one "next" sub-instruction per reply, each running Next and answering with that
    /// reply. With no replies, subInstructions is an empty array.
    /// </summary>
    static T Action<T>(string name, PlayerListenController controller, params string[] next) where T : BaseActionDefinition
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T action = go.AddComponent<T>();
        action.ListionController = controller;
        List<SubAction> subs = new List<SubAction>();
        foreach (string reply in next)
            subs.Add(new SubAction { instruction = "next", ActionMethodName = "Next", reply = new[] { reply } });
        action.subInstructions = subs.ToArray();
        return action;
    }

    [Scene("assistant")]
    public static void Build()
    {
        GameObject pet = new GameObject("Giraffe");
        pet.SetActive(false);
        pet.AddComponent<AudioSource>().playOnAwake = false;
        Animator animator = pet.AddComponent<Animator>();
        animator.SetState("idle", "Idle");
        PlayerAniController ani = pet.AddComponent<PlayerAniController>();
        ani.CurrentPlayerType = PlayerAniController.PlayerType.Giraffe;
        ani.CurrentScene = PlayerAniController.SceneType.Living;
        GameObject sounds = new GameObject("Sounds");
        sounds.transform.parent = pet.transform;
        ani.AudioSet = sounds.AddComponent<AudioSource>();
        ani.AudioSet.playOnAwake = false;
        AudioClip hum = Clip("hum", 0.5f);
        // All six touch sounds are the same half-second clip.
        ani.TouchActions = new[] { hum, hum, hum, hum, hum, hum };
        // The recognizer's server is started and wired whether or not STT is set to baidu.
        pet.AddComponent<BaiduSTT>().url = SpeechServer.Start().Url;
        AIGLMicController mic = pet.AddComponent<AIGLMicController>();
        BaiduRest.GLIptController micPanel = null;
        // Only the exact value "baidu" builds the panel; otherwise micPanel stays null and the
        // Monitor gets no status text.
        if (System.Environment.GetEnvironmentVariable("STT") == "baidu")
        {
            // The panel drives the microphone, silent until `mic <file.wav>`.
            mic.currentSttType = EnglishGLMicController.STTType.BaiduSTT;
            micPanel = new GameObject("MicPanel").AddComponent<BaiduRest.GLIptController>();
            micPanel.statusTxt = new GameObject("MicStatus").AddComponent<UnityEngine.UI.Text>();
            micPanel.volumeTxt = new GameObject("MicVolume").AddComponent<UnityEngine.UI.Text>();
            micPanel.RecTimeTxt = new GameObject("MicSeconds").AddComponent<UnityEngine.UI.Text>();
        }

        GameObject assistant = new GameObject("Assistant");
        assistant.SetActive(false);
        // Reply logs every change through its listener; Repeat is added without a listener.
        StateMachine fsm = assistant.AddComponent<ICodeBehaviour>().stateMachine;
        fsm.AddVariable(new FsmInt { Name = "Reply" }).onVariableChange.AddListener(v => Debug.Log("[ICode] Reply = " + v));
        fsm.AddVariable(new FsmBool { Name = "Repeat" });
        PlayerListenController controller = assistant.AddComponent<PlayerListenController>();
        // Set before the action objects are built and activated; without LOCALE the locale is
        // "en".
        PlayerPrefsKey.Locale = System.Environment.GetEnvironmentVariable("LOCALE") ?? "en";
        controller.baiduTranslate.url = TranslateServer.Start().Url;
        controller.baiduTranslate.appid = "pet";
        controller.baiduTranslate.key = "secret";
        TextAsset json = Resources.Load<TextAsset>("Command");
        // Throws NullReferenceException if no Command text asset can be loaded, since json is then
        // null.
        assistant.AddComponent<PlayerListenCommands>().commands = JsonUtility.FromJson<CommanList>(json.text).commandList;
        controller.STT = assistant.AddComponent<SpeechToText>();
        controller.TTS = assistant.AddComponent<TextToSpeech>();
        controller._micctl = mic;
        controller._Aniset = ani;
        controller.inititives = new[]
        {
            new InititiveData { prompt = "Do you want to hear a story?" },
            new InititiveData { prompt = "Shall I sing a song for you?" },
            new InititiveData { prompt = "Ask me what an elephant is!" }
        };
        controller.speechTimeout = new[] { "I am listening.", "Say something to me!" };
        // The Monitor reads this button's isEnabled to report when stopping is possible.
        controller.StopActionButton = new GameObject("StopButton").AddComponent<UIButton>();

        // Each of the three media actions gets one reply for "next"; the four built in the list
        // below get none.
        SingSong sing = Action<SingSong>("SingSong", controller, "OK, the next song.");
        sing.source = sing.gameObject.AddComponent<AudioSource>();
        sing.source.playOnAwake = false;
        sing.playlist = new[] { Clip("twinkle-twinkle", 6f), Clip("old-macdonald", 8f), Clip("happy-birthday", 5f) };

        TallStory story = Action<TallStory>("TallStory", controller, "OK, another story.");
        story.storysList = new List<StoryData>
        {
            new StoryData { name = "The Thirsty Crow", story = "A crow was very thirsty. He found a pot with a little water. He dropped stones into it until the water came up. Then he drank and flew away." },
            new StoryData { name = "The Lion and the Mouse", story = "A little mouse woke up a lion. The lion let the mouse go. One day the mouse freed the lion from a net." }
        };

        GameObject panel = new GameObject("DancePanel");
        panel.SetActive(false);
        SoundControl sound = panel.AddComponent<SoundControl>();
        sound.music = panel.AddComponent<AudioSource>();
        sound.music.playOnAwake = false;
        sound.player = animator;
        UIDance ui = panel.AddComponent<UIDance>();
        ui.sound = sound;
        ui.dances = new[]
        {
            new DanceType { name = "Robot", bgm = Clip("robot-beat", 4f), Dancename = "Dance1" },
            new DanceType { name = "Hop", bgm = Clip("hop-beat", 4f), Dancename = "Dance2" }
        };
        Dancing dancing = Action<Dancing>("Dancing", controller, "OK, a new dance.");
        dancing.dance = ui;
        dancing.canDance = true;

        // The list fixes the order in which the actions are switched on at the end.
        List<BaseActionDefinition> actions = new List<BaseActionDefinition> { sing, story, dancing,
            Action<Chat>("Chat", controller), Action<Cognize>("Cognize", controller),
            Action<Repeat>("Repeat", controller), Action<PlayerAction>("PlayerAction", controller) };

        GameObject wiki = new GameObject("WikiLoader");
        wiki.SetActive(false);
        // Its URL comes from a third local server; the object stays inactive until the last line.
        wiki.AddComponent<WikiLoader>().url = WikiServer.Start().Url;

        // The Screen object is active from creation; its three fields are set right after, in the
        // same call.
        Monitor monitor = new GameObject("Screen").AddComponent<Monitor>();
        monitor.stop = controller.StopActionButton;
        monitor.dancePanel = panel;
        monitor.micStatus = micPanel ? micPanel.statusTxt : null;

        // Activation order: pet, Assistant, each action in list order, then the wiki loader.
        pet.SetActive(true);
        assistant.SetActive(true);
        foreach (BaseActionDefinition action in actions)
            action.gameObject.SetActive(true);
        wiki.SetActive(true);
    }
}
