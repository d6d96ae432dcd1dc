using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AUP;
using ICode;
using UnityEngine;
using Xunit;

public class AssistantTests : IDisposable
{
    /// <summary>
    /// Saved before any redirect so Dispose can put it back; xUnit makes a fresh instance for each
    /// test, so printed starts empty every time.
    /// </summary>
    readonly TextWriter stdout = Console.Out;
    readonly StringWriter printed = new StringWriter();
    PlayerListenController pl;
    SingSong song;
    UIDance dance;

    public void Dispose()
    {
        Console.SetOut(stdout);
    }

    internal static CommandData Cmd(string instruction, PlayerListenStatus type, string obj, string reply, string reaction = "")
    {
        // reply is a one-element array; ReactionName stays empty unless given, which only the
        // PlayerAction entry does.
        return new CommandData { instruction = instruction, actionType = type, scriptGameObject = obj, reply = new[] { reply }, ReactionName = reaction };
    }

    /// <summary>
    /// Each command's scriptGameObject names the object Build creates for its action. "what is" has
    /// an empty reply, and FactIsSpokenOrSorry expects the first spoken line to be the fact itself.
    /// </summary>
    static readonly CommandData[] All =
    {
        Cmd("sing a song", PlayerListenStatus.Singing, "SingSong", "OK, a song."),
        Cmd("tell me a story", PlayerListenStatus.TallStory, "TallStory", "OK, a story."),
        Cmd("dance", PlayerListenStatus.Dancing, "Dancing", "Let's dance!"),
        Cmd("what is", PlayerListenStatus.Cognize, "Cognize", ""),
        Cmd("how are you", PlayerListenStatus.Chat, "Chat", "I am fine."),
        Cmd("repeat after me", PlayerListenStatus.Repeat, "Repeat", "I will repeat."),
        Cmd("brush your teeth", PlayerListenStatus.PlayerAction, "PlayerAction", "Brushing.", "BrushTeeth")
    };

    static T Action<T>(string name, PlayerListenController pl, bool next = true) where T : BaseActionDefinition
    {
        // The object's name must match scriptGameObject in the command table;
        // StoryIsToldSentenceBySentence also finds TallStory by this name.
        T a = new GameObject(name).AddComponent<T>();
        a.ListionController = pl;
        // With next, the action gets one sub-command, "next", which calls its Next method and
        // answers "Next one."; otherwise it gets an empty array and so has no sub-commands.
        a.subInstructions = next ? new[] { new SubAction { instruction = "next", ActionMethodName = "Next", reply = new[] { "Next one." } } } : new SubAction[0];
        return a;
    }

    // The giraffe "Pet" (BaiduSTT, AIGLMicController) and the "Assistant" (controller, its ICode "Reply", STT, TTS), inactive.
    internal static PlayerListenController Assistant(string locale, CommandData[] commands)
    {
        // Static settings are set before any component exists, and the static command list is
        // cleared because it outlives each test.
        PlayerPrefsKey.Locale = locale;
        PlayerPrefsKey.isStartGame = true;
        CommanList.commands.Clear();
        GameObject pet = new GameObject("Pet"), go = new GameObject("Assistant");
        // Both objects stay inactive while components and fields are added; the caller activates
        // them.
        pet.SetActive(false);
        go.SetActive(false);
        pet.AddComponent<Animator>().SetState("idle", "Idle");
        PlayerAniController ani = pet.AddComponent<PlayerAniController>();
        ani.CurrentPlayerType = PlayerAniController.PlayerType.Giraffe;
        ani.CurrentScene = PlayerAniController.SceneType.Kitchen;
        // Speech recognition is pointed at a SpeechServer that the test starts.
        pet.AddComponent<BaiduSTT>().url = SpeechServer.Start().Url;
        // Reply is the FsmInt that the tests read through the Reply property.
        go.AddComponent<ICodeBehaviour>().stateMachine.AddVariable(new FsmInt { Name = "Reply" });
        PlayerListenController pl = go.AddComponent<PlayerListenController>();
        go.AddComponent<PlayerListenCommands>().commands = commands;
        pl.STT = go.AddComponent<SpeechToText>();
        pl.TTS = go.AddComponent<TextToSpeech>();
        pl._micctl = pet.AddComponent<AIGLMicController>();
        pl._Aniset = ani;
        // EachRecognizerErrorHasItsReaction expects this phrase after a silence.
        pl.speechTimeout = new[] { "Still there?" };
        return pl;
    }

    // The pet, the assistant and every action, as the scene sets them; then 2.5 s: greeting and listening.
    void Build(CommandData[] commands, bool chat = true)
    {
        // Redirected first, so everything printed while the scene is built and run is captured.
        Console.SetOut(printed);
        PlayerPrefsKey.isBotInited = false;
        pl = Assistant("en", commands);
        GameObject pet = pl._Aniset.gameObject, go = pl.gameObject;
        pl._Aniset.AudioSet = pet.GetComponent<AudioSource>();
        // Three idle prompts; IdlePromptsOnlyAtReplyZero expects them in this order.
        pl.inititives = new[] { new InititiveData { prompt = "P1" }, new InititiveData { prompt = "P2" }, new InititiveData { prompt = "P3" } };
        pl.StopActionButton = new GameObject("Stop").AddComponent<UIButton>();
        song = Action<SingSong>("SingSong", pl);
        song.source = song.gameObject.AddComponent<AudioSource>();
        // AudioClip.Create takes samples, channels and frequency: 16000 / 8000 gives a 2 s clip
        // and 24000 / 8000 a 3 s one.
        song.playlist = new[] { AudioClip.Create("s0", 16000, 1, 8000, false), AudioClip.Create("s1", 24000, 1, 8000, false) };
        // Two sentences; the story test expects them spoken after the title and without their full
        // stops.
        Action<TallStory>("TallStory", pl).storysList = new List<StoryData> { new StoryData { name = "Fox", story = "A fox was hungry. It ate grapes." } };
        GameObject panel = new GameObject("DancePanel");
        panel.SetActive(false);
        SoundControl sound = panel.AddComponent<SoundControl>();
        sound.music = panel.AddComponent<AudioSource>();
        sound.player = pet.GetComponent<Animator>();
        dance = panel.AddComponent<UIDance>();
        dance.sound = sound;
        // 8000 samples at 8000 Hz make a 1 s beat.
        dance.dances = new[] { new DanceType { name = "Robot", bgm = AudioClip.Create("beat", 8000, 1, 8000, false), Dancename = "Dance1" } };
        Dancing dancing = Action<Dancing>("Dancing", pl);
        dancing.dance = dance;
        dancing.canDance = true;
        // Without the Chat action, an unmatched phrase gets the sorry answer that
        // PlayerActionRepeatAndUnmatchedWithoutChat expects instead of a chat-bot reply.
        if (chat)
            Action<Chat>("Chat", pl, false);
        Action<Cognize>("Cognize", pl, false);
        Action<Repeat>("Repeat", pl, false);
        Action<PlayerAction>("PlayerAction", pl, false);
        // Facts come from a WikiServer that the test starts; the Cognize test expects an answer
        // for an elephant and the sorry line for a unicorn.
        new GameObject("Wiki").AddComponent<WikiLoader>().url = WikiServer.Start().Url;
        pet.SetActive(true);
        go.SetActive(true);
        EngineHost.Run(2.5f);
    }

    List<string> Spoken()
    {
        // Substring(6) drops the six-character "[TTS] " prefix, and Trim removes any carriage
        // return left over from splitting on '\n'.
        return printed.ToString().Split('\n').Where(l => l.StartsWith("[TTS] ")).Select(l => l.Substring(6).Trim()).ToList();
    }

    void Clear()
    {
        // Empties the captured text so that Spoken sees only lines printed afterwards.
        printed.GetStringBuilder().Clear();
    }

    static bool Listening { get { return SpeechPlugin.GetInstance().IsListening; } }
    /// <summary>
    /// Casts the variable's value to int; a missing Reply variable fails here.
    /// </summary>
    int Reply { get { return (int)pl.behaviour.stateMachine.GetVariable("Reply").Value; } }

    internal static void Until(Func<bool> done, float seconds = 20f)
    {
        // done is checked before each step, so a condition that is already true costs no simulated
        // time; the loop stops at the deadline even if done is still false.
        for (float end = Time.time + seconds; !done() && Time.time < end;)
            EngineHost.Step();
        // Fails the test when the time ran out.
        Assert.True(done());
    }

    void Say(string words, string answer)
    {
        // Only the first line spoken after the words is compared; later lines are left for the
        // caller.
        Clear();
        EngineHost.Say(words);
        Until(() => Spoken().Count > 0);
        Assert.Equal(answer, Spoken()[0]);
    }

    [Fact]
    public void CommandRunsItsActionAfterTheReplyIsSpoken()
    {
        EngineHost.Reset();
        Build(All);
        Say("sing a song", "OK, a song.");
        Assert.False(song.source.isPlaying);
        // The reply is spoken first, and the song starts only after it.
        Until(() => song.source.isPlaying);
        Assert.Equal(2, Reply);
        Assert.True(pl.StopActionButton.isEnabled);
        Assert.False(Listening);
        // 3.1 s covers either playlist clip, the longer of which lasts 3 s.
        Until(() => !song.source.isPlaying, 3.1f);
        Assert.True(Listening);
        // Reply stays 2 for 29.5 s after the song and is back to 0 one second later.
        EngineHost.Run(29.5f);
        Assert.Equal(2, Reply);
        EngineHost.Run(1f);
        Assert.Equal(0, Reply);
    }

    [Fact]
    public void StoryIsToldSentenceBySentence()
    {
        EngineHost.Reset();
        Build(All);
        Say("tell me a story", "OK, a story.");
        Until(() => Spoken().Count == 2);
        Assert.Equal("Fox", Spoken()[1]);
        Until(() => Listening);
        // The title comes first, then each sentence split at its full stop.
        Assert.Equal(new[] { "OK, a story.", "Fox", "A fox was hungry", "It ate grapes" }, Spoken());
        Assert.Equal(3, Reply);
        TallStory story = GameObject.Find("TallStory").GetComponent<TallStory>();
        Clear();
        story.doAction();
        Until(() => Spoken().Count == 1);
        story.doAction();   // again while its title is spoken
        Until(() => Spoken().Count == 3);   // one sentence at a time
        Until(() => Listening);
        // The second call speaks the title again, yet the story is still told only once.
        Assert.Equal(new[] { "Fox", "Fox", "A fox was hungry", "It ate grapes" }, Spoken());
    }

    [Fact]
    public void FactIsSpokenOrSorry()
    {
        EngineHost.Reset();
        Build(All);
        Say("what is an elephant", "The elephant is the largest animal that lives on land.");
        // Cognize sets Reply to 5, and it drops to 0 once listening resumes.
        Assert.Equal(5, Reply);
        Until(() => Listening);
        Assert.Equal(0, Reply);
        Say("what is a unicorn", "Sorry, I do not know.");
    }

    [Fact]
    public void StopEndsTheActionAndListeningResumes()
    {
        EngineHost.Reset();
        Build(All);
        Say("dance", "Let's dance!");
        Until(() => dance.sound.IsDance);
        Assert.True(dance.gameObject.activeSelf && dance.sound.music.isPlaying && !Listening);
        Assert.Equal(4, Reply);
        pl.stopAllAction();
        // stopAllAction hides the dance panel, stops the music and disables the stop button at
        // once.
        Assert.False(dance.gameObject.activeSelf || dance.sound.IsDance || dance.sound.music.isPlaying || pl.StopActionButton.isEnabled);
        EngineHost.Run(1.1f);
        Say("sing a song", "OK, a song.");
        Until(() => song.source.isPlaying);
        pl.stopAllAction();
        Assert.False(song.source.isPlaying || Listening);
        // Listening returns between 0.9 s and 1.05 s after the stop.
        EngineHost.Run(0.9f);
        Assert.False(Listening);
        EngineHost.Run(0.15f);
        Assert.True(Listening);
    }

    [Fact]
    public void FirstCommandAboveHalfSimilarityWinsElseChatBot()
    {
        EngineHost.Reset();
        Build(new[] { Cmd("sing song", PlayerListenStatus.Chat, "Chat", "first"), Cmd("sing song now", PlayerListenStatus.Chat, "Chat", "second") });
        // Both commands match "sing song now", and the first one in the array wins.
        Say("sing song now", "first");
        Until(() => Listening);
        // compare_texts("sing song", "sing dance") is 1 / (√2·√2) = 0.5, which is not above half,
        // so the chat bot answers.
        Say("sing dance", "Why do you say sing dance?");
    }

    [Fact]
    public void SubCommandRunsItsMethodElseTopLevelCommands()
    {
        EngineHost.Reset();
        Build(All);
        Say("sing a song", "OK, a song.");
        Until(() => song.source.isPlaying);
        AudioClip first = song.source.clip;
        // The 4 s bound lets either the 2 s or the 3 s clip end.
        Until(() => Listening, 4f);
        Say("next", "Next one.");
        Until(() => song.source.isPlaying);
        // Next moved on to a different clip.
        Assert.NotSame(first, song.source.clip);
        Until(() => Listening, 4f);
        Say("how are you", "I am fine.");
        Until(() => Listening);
        Say("next", "Why do you say next?");   // the song's sub-commands ended with the chat
    }

    [Fact]
    public void NextSongIsNotCutAtTheLastOnesEnd()
    {
        EngineHost.Reset();
        Build(All);
        song.playlist = new[] { AudioClip.Create("a", 16000, 1, 8000, false), AudioClip.Create("b", 16000, 1, 8000, false) };
        Say("sing a song", "OK, a song.");
        Until(() => song.source.isPlaying);
        EngineHost.Run(1f);
        song.Next();
        // Clip a, 2 s long, would have ended 1 s after Next; clip b must still play 1.5 s after
        // Next and be over 2.1 s after it.
        EngineHost.Run(1.5f);
        Assert.True(song.source.isPlaying);
        EngineHost.Run(0.6f);
        Assert.False(song.source.isPlaying);
    }

    [Fact]
    public void IdlePromptsOnlyAtReplyZero()
    {
        EngineHost.Reset();
        Build(All);
        Clear();
        // 50 s at Reply 0 give two prompts, then 60 s at Reply 2 give none; after Reply returns to
        // 0 there is none within 29 s and P3 comes within 31 s.
        EngineHost.Run(50f);
        Assert.Equal(new[] { "P1", "P2" }, Spoken().Where(s => s.StartsWith("P")));
        pl.behaviour.stateMachine.SetVariable("Reply", 2);
        EngineHost.Run(60f);
        Assert.Equal(2, Spoken().Count(s => s.StartsWith("P")));
        pl.behaviour.stateMachine.SetVariable("Reply", 0);
        EngineHost.Run(29f);
        Assert.Equal(2, Spoken().Count(s => s.StartsWith("P")));
        EngineHost.Run(2f);
        Assert.Equal("P3", Spoken().Last(s => s.StartsWith("P")));
    }

    [Fact]
    public void EachRecognizerErrorHasItsReaction()
    {
        EngineHost.Reset();
        Build(All);
        Until(() => Listening);
        Clear();
        // Six seconds of silence bring the timeout phrase.
        Until(() => Spoken().Count > 0, 6f);
        Assert.Equal("Still there?", Spoken()[0]);
        Until(() => Listening);
        // Empty words speak nothing, and listening goes on.
        EngineHost.Say("");
        EngineHost.Run(0.1f);
        Assert.True(Listening);
        Assert.Single(Spoken());
        // onError is private, so it is invoked by reflection with the network error code.
        typeof(SpeechToText).GetMethod("onError", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pl.STT, new object[] { (int)SpeechRecognizerError.ERROR_NETWORK });
        Assert.Equal("Please connect to the network! Before that I will repeat your words.", Spoken().Last());
        // After the network message, the assistant switches to Repeat and enables the stop button.
        Until(() => pl.currentStatus == PlayerListenStatus.Repeat);
        Assert.True(pl.StopActionButton.isEnabled);
    }

    [Fact]
    public void PlayerActionRepeatAndUnmatchedWithoutChat()
    {
        EngineHost.Reset();
        Build(All, false);
        Say("brush your teeth", "Brushing.");
        EngineHost.Run(0.5f);
        // The reaction name has been printed by then.
        Assert.Contains("---------BrushTeeth-------", printed.ToString());
        Until(() => Listening);
        // There is no Chat action here, so an unmatched phrase gets the sorry line.
        Say("i like bananas", "Sorry, I do not understand what you're saying!");
        Until(() => Listening);
        Say("repeat after me", "I will repeat.");
        Until(() => pl.currentStatus == PlayerListenStatus.Repeat);
        Assert.True(pl.StopActionButton.isEnabled);
        pl.stopAllAction();
        Until(() => Listening);
        // Commands work again once Repeat is stopped.
        Say("brush your teeth", "Brushing.");
    }

    [Fact]
    public void VectorizerComparesWordCounts()
    {
        vectorizer v = new vectorizer();
        // The comparison ignores case: equal word counts give 1.
        Assert.Equal(1f, v.compare_texts("Sing a song", "sing a SONG"), 4);
        Assert.Equal(0f, v.compare_texts("sing a song", "tell me about lions"));
        // Counts for sing, a and song against the same words plus please: dot product 3 over √3·√4
        // = √12, about 0.866.
        Assert.Equal(3 / Math.Sqrt(12), v.compare_texts("sing a song", "sing a song please"), 4);
        Assert.Equal(0.5f, v.compare_texts("sing song", "sing dance"), 4);
        // remove_common_words lowercases, drops "an" and trims.
        Assert.Equal("elephant", v.remove_common_words(" an Elephant"));
    }

    [Fact]
    public void CommandJsonIsReadAndPrinted()
    {
        EngineHost.Reset();
        Console.SetOut(printed);
        CommanList list = JsonTest.LoadJsonFromFile();
        Assert.Equal("sing a song", list.commandList[0].instruction);
        Assert.Equal(PlayerListenStatus.Singing, list.commandList[0].actionType);
        list.PrintText();
        // PrintText lines start with [Command] and the quoted instruction; the file gives "what
        // is" the reply "Let me think.", unlike the empty reply in All.
        Assert.Contains("[Command] \"what is\" Cognize on Cognize: Let me think.", printed.ToString());
    }
}
