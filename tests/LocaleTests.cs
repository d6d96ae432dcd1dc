/*
 * Runs the pet assistant end to end on the engine host and treats every captured console line that
 * starts with "[TTS] " as something the pet said. Each test resets the host, builds the pet with a
 * locale, a recognition mode and some commands, then feeds speech or microphone bursts. It waits
 * with Until for spoken output, then checks the replies and the translation, recognition and audio
 * log lines in the same capture. Build points Console at the shared writer, and Dispose puts the
 * original writer back after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static AssistantTests;
using static RepeatTests;

public class LocaleTests : IDisposable
{
    /// <summary>
    /// Expected when a matched command has an empty reply, and when a repeat is asked for before
    /// any take exists; the French test also finds it in the en→fr translation log.
    /// </summary>
    const string Apology = "Sorry, I do not understand what you're saying!";
    /// <summary>
    /// Read when the instance is constructed, before any test redirects Console, so Dispose has the
    /// real writer to restore.
    /// </summary>
    readonly TextWriter stdout = Console.Out;
    /// <summary>
    /// Collects all console output of one test; Spoken and every Assert.Contains check search this
    /// text.
    /// </summary>
    readonly StringWriter printed = new StringWriter();
    PlayerListenController pl;
    AIGLMicController mic;

    /// <summary>
    /// xUnit calls Dispose after each test; without it, Console would keep writing into this
    /// instance's writer.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(stdout);
    }

    // The panel that drives the microphone cycle (BaiduRest.GLIptController) with its three labels.
    internal static BaiduRest.GLIptController Panel()
    {
        BaiduRest.GLIptController ui = new GameObject("MicPanel").AddComponent<BaiduRest.GLIptController>();
        ui.statusTxt = new GameObject("Status").AddComponent<UnityEngine.UI.Text>();
        ui.volumeTxt = new GameObject("Volume").AddComponent<UnityEngine.UI.Text>();
        ui.RecTimeTxt = new GameObject("Seconds").AddComponent<UnityEngine.UI.Text>();
        return ui;
    }

    // The pet (microphone controller, BaiduSTT) and the assistant, no greeting or idle prompts.
    void Build(string locale, bool baidu, params CommandData[] commands)
    {
        // The redirect comes first, so anything printed while the assistant and microphone
        // controller are being set up is captured as well.
        Console.SetOut(printed);
        pl = Assistant(locale, commands);
        pl._Aniset.AudioSet = new GameObject("Sounds").AddComponent<AudioSource>();
        mic = pl._micctl;
        // Tests that pass true expect "[Baidu STT]" log lines or the playback of a microphone
        // take; false selects Google recognition.
        mic.currentSttType = baidu ? EnglishGLMicController.STTType.BaiduSTT : EnglishGLMicController.STTType.GoogleSTT;
        // A fresh local translation server for each build; the zh and fr tests then expect
        // "[Translate] zh→en" and "en→fr" lines.
        pl.baiduTranslate.url = TranslateServer.Start().Url;
        pl.baiduTranslate.appid = "pet";
        pl.baiduTranslate.key = "secret";
        pl.inititives = new InititiveData[0];
        // A bare object named "Friend", the target that the Chat commands in these tests name.
        new GameObject("Friend");
        // Activation comes last, after every field above has been assigned.
        mic.gameObject.SetActive(true);
        pl.gameObject.SetActive(true);
    }

    List<string> Spoken()
    {
        return printed.ToString().Split('\n').Where(l => l.StartsWith("[TTS] ")).Select(l => l.Substring(6).Trim()).ToList();
    }

    [Fact]
    public void PhraseInAnotherLocaleIsTranslatedMatchedAndReplyTranslatedBackWithItsId()
    {
        EngineHost.Reset();
        Build("zh", false, Cmd("sing a song", PlayerListenStatus.Singing, "SingSong", "OK, a song."));
        SingSong song = new GameObject("SingSong").AddComponent<SingSong>();
        song.ListionController = pl;
        song.subInstructions = new SubAction[0];
        song.source = song.gameObject.AddComponent<AudioSource>();
        song.playlist = new[] { AudioClip.Create("s0", 16000, 1, 8000, false) };
        EngineHost.Run(2.5f);
        EngineHost.Say("sing a song");
        Until(() => Spoken().Count > 0);
        Assert.Equal("OK, a song.", Spoken()[0]);
        Assert.Contains("[Translate] zh→en: sing a song", printed.ToString());
        Assert.Contains("[Translate] en→zh: OK, a song.", printed.ToString());
        Assert.False(song.source.isPlaying);
        Until(() => song.source.isPlaying, 1.5f);
    }

    [Fact]
    public void TakeThroughBaiduReachesHandle()
    {
        EngineHost.Reset();
        // This microphone input gives the Baidu path a take to recognize; the log must later
        // contain "[Baidu STT] 1.".
        EngineHost.SetMicrophoneInput(Burst(0.5f, 0.6f, 3f), Hz);
        Build("en", true, Cmd("how are you", PlayerListenStatus.Chat, "Friend", "I am fine."));
        Panel();
        EngineHost.Say("how are you");
        Until(() => Spoken().Count > 0);
        Assert.Equal("I am fine.", Spoken()[0]);
        Assert.Contains("[Baidu STT] 1.", printed.ToString());
        // After replying, the controller is left in PLAY status.
        Assert.Equal(EnglishGLMicController.StatusEnum.PLAY, mic._Status);
    }

    [Fact]
    public void EmptyReplyBecomesTheApologyInTheLocale()
    {
        EngineHost.Reset();
        Build("fr", false, Cmd("hello", PlayerListenStatus.Chat, "Friend", ""));
        EngineHost.Run(2.5f);
        EngineHost.Say("hello");
        Until(() => Spoken().Count > 0);
        Assert.Equal(Apology, Spoken()[0]);
        Assert.Contains("[Translate] en→fr: " + Apology, printed.ToString());
    }

    [Fact]
    public void FailedOrEmptyRecognitionAsksToSayItAgain()
    {
        EngineHost.Reset();
        Console.SetOut(printed);
        PlayerListenController.main = null;
        EngineHost.SetMicrophoneInput(Burst(0.5f, 0.6f, 2f).Concat(Burst(0f, 0.6f, 3f)).ToArray(), Hz);
        GameObject go = new GameObject("Study");
        // Kept inactive until every component is wired, then switched on together by the
        // SetActive(true) below.
        go.SetActive(false);
        go.AddComponent<BaiduSTT>().url = SpeechServer.Start().Url;
        EnglishGLMicController m = go.AddComponent<EnglishGLMicController>();
        m.currentSttType = EnglishGLMicController.STTType.BaiduSTT;
        m.esm = go.AddComponent<EnglishStudyManager>();
        m.esm.tts = go.AddComponent<TextToSpeech>();
        go.SetActive(true);
        Panel();
        Until(() => Spoken().Count == 1);
        Assert.Contains("[Baidu STT] 1.", printed.ToString());
        Until(() => m._Status == EnglishGLMicController.StatusEnum.LISTEN);
        EngineHost.Say("");
        Until(() => Spoken().Count == 2);
        Assert.Equal(new[] { "You can say it again.", "You can say it again." }, Spoken());
        Assert.Contains("s of audio: \"\"", printed.ToString());
    }

    [Fact]
    public void IsRepeatOnlyWithATakeWhichIsThenPlayedBack()
    {
        EngineHost.Reset();
        EngineHost.SetMicrophoneInput(Burst(0.5f, 0.6f, 3f), Hz);
        Build("en", true);
        // One frame lets start-up run before isRepeat is first read.
        EngineHost.Step();
        Assert.False(mic.isRepeat());
        // With nothing recorded, RepeatVoice speaks the apology instead of playing anything back,
        // and isRepeat stays false.
        pl.RepeatVoice();
        Until(() => mic._Status == EnglishGLMicController.StatusEnum.LISTEN);
        Assert.Equal(Apology, Spoken().Single());
        Assert.False(mic.isRepeat());
        Panel();
        EngineHost.Say("i like bananas");
        Until(() => printed.ToString().Contains("[Audio] Pet: play Microphone"));
        // isRepeat turns true only after a take has been heard and played back; no further line is
        // spoken after that.
        Assert.True(mic.isRepeat());
        Until(() => mic._Status == EnglishGLMicController.StatusEnum.LISTEN, 3f);
        Assert.Single(Spoken());
    }

    [Fact]
    public void UnclearTakeIsPlayedBackAndTheNextIsHeardAtOnce()
    {
        EngineHost.Reset();
        EngineHost.SetMicrophoneInput(Burst(0.5f, 0.6f, 2f).Concat(Burst(0f, 0.6f, 3f)).ToArray(), Hz);
        Build("en", true, Cmd("how are you", PlayerListenStatus.Chat, "Friend", "I am fine."));
        Panel();
        Until(() => printed.ToString().Contains("[Audio] Pet: play Microphone"));
        Assert.Contains("error 3301", printed.ToString());
        EngineHost.Say("how are you");
        Until(() => Spoken().Count > 0, 5f);
        Assert.Equal("I am fine.", Spoken().Single());
        Assert.DoesNotContain("Exception", printed.ToString());
    }

    [Fact]
    public void WhileRepeatingEachTakeIsPlayedBackUntilTheStopButton()
    {
        EngineHost.Reset();
        // Three bursts: the first two are heard during the test, the last one covers the wait that
        // follows.
        EngineHost.SetMicrophoneInput(Burst(0.5f, 0.6f, 2f).Concat(Burst(0f, 0.6f, 2f)).Concat(Burst(0f, 0.6f, 3f)).ToArray(), Hz);
        Build("en", true, Cmd("repeat after me", PlayerListenStatus.Repeat, "Repeat", "I will repeat."));
        new GameObject("Repeat").AddComponent<Repeat>().ListionController = pl;
        pl.StopActionButton = new GameObject("Stop").AddComponent<UIButton>();
        Panel();
        EngineHost.Say("repeat after me");
        EngineHost.Say("i have a ball");
        EngineHost.Say("the sun is hot");
        // Splitting on the marker gives one more piece than there are matches, so Length == 3
        // means exactly two playbacks, one per sentence said after the command.
        Until(() => printed.ToString().Split("[Audio] Pet: play Microphone").Length == 3);
        Until(() => mic._Status == EnglishGLMicController.StatusEnum.LISTEN, 3f);
        // While repeating, only the command's reply is spoken; the repeated sentences are played
        // back, not spoken.
        Assert.Equal(new[] { "I will repeat." }, Spoken());
        Assert.True(pl.StopActionButton.isEnabled);
        // stopAllAction disables the stop button and returns the controller to Idle.
        pl.stopAllAction();
        Assert.False(pl.StopActionButton.isEnabled);
        Assert.Equal(PlayerListenStatus.Idle, pl.currentStatus);
    }

    [Fact]
    public void EndOfSpeechInBaiduModeStartsListening()
    {
        EngineHost.Reset();
        Build("en", true);
        EngineHost.Run(0.1f);
        pl.SpeekOut("Hello there");
        // At 1.0 s after the speech, status is still NONE; after the next 0.2 s (1.2 s after the
        // speech) it must be LISTEN.
        EngineHost.Run(1f);
        Assert.Equal(EnglishGLMicController.StatusEnum.NONE, mic._Status);
        EngineHost.Run(0.2f);
        Assert.Equal(EnglishGLMicController.StatusEnum.LISTEN, mic._Status);
        Assert.Equal(new[] { "Hello there" }, Spoken());
    }
}
