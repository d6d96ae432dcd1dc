/*
 * Tests the English study scenes: the word scene of EnglishStudyManager, the EnglishDialogue
 * assessment and EnglishMenuUI. Begin resets the host and shared statics and points Console output
 * at a StringWriter. Spoken then collects the lines logged with the "[TTS] " prefix. Words builds
 * the word scene with an Animator on the character prefab so its speed can be read, and Tiles
 * checks the active letter grid and returns it. Dialogue tests drive time, heard phrases and
 * microphone samples, then read the question, the answers and the spoken lines.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AUP;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EnglishTests
{
    StringWriter output;

    void Begin()
    {
        EngineHost.Reset();
        // Both are statics, so they are cleared or they would carry over from an earlier test.
        PlayerListenController.main = null;
        EnglishDialogue.isPlayerSpeaking = false;
        output = new StringWriter();
        // SetOut replaces the process-wide writer; a new one per Begin keeps Spoken to this test's
        // lines.
        System.Console.SetOut(output);
    }

    List<string> Spoken()
    {
        // Lines are split on \n and stripped of \r. Substring(6) drops the six-character prefix,
        // so "[TTS] cat" gives "cat".
        return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("[TTS] ")).Select(l => l.Substring(6)).ToList();
    }

    // The words scene of the example; the character prefab gets an Animator so its speed shows.
    EnglishStudyManager Words()
    {
        Begin();
        WordsScene.Build();
        // Resources.Load returns the prefab itself, so the added Animator is copied into each
        // clone made from it.
        Resources.Load<GameObject>("Player_Word/PlayerLabrador").AddComponent<Animator>();
        EngineHost.Step();
        return Object.FindObjectOfType<EnglishStudyManager>();
    }

    // "grid:letters" of the one active letter grid, after checking the tiles sit 100 apart in order.
    static string Tiles(EnglishStudyManager m)
    {
        // Single throws unless exactly one child grid is active, so this also checks that only one
        // letter-count grid shows.
        Transform grid = m.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
        Transform[] tiles = grid.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
        for (int i = 0; i < tiles.Length; i++)
            Assert.Equal(i * 100f, tiles[i].localPosition.x, 3);
        // The sixth character of each tile name is its letter, so grid "3" with tiles C, A, T
        // reads "3:CAT".
        return grid.name + ":" + string.Concat(tiles.Select(t => t.name[5]));
    }

    [Fact]
    public void WordsCharacterIsTheTaggedPlayerElseLoadedByProductName()
    {
        // With no Player-tagged object, the character comes from the product name. productName is
        // restored in finally so later tests see the default.
        Begin();
        string product = EngineHost.productName;
        try
        {
            EngineHost.productName = "My Talking Cat";
            Resources.Load<GameObject>("Player_Word/PlayerCat").AddComponent<StudyEnglishPlayer>();
            WordsScene.Build();
            EngineHost.Step();
            Assert.NotNull(GameObject.Find("PlayerCat(Clone)"));
            Assert.Null(GameObject.Find("PlayerLabrador(Clone)"));
        }
        finally
        {
            EngineHost.productName = product;
        }
        // With a Player-tagged StudyEnglishPlayer present, no character is loaded. After a speed
        // change that player reports it cannot go to the next word yet.
        Begin();
        GameObject tagged = new GameObject("Tagged") { tag = "Player" };
        StudyEnglishPlayer player = tagged.AddComponent<StudyEnglishPlayer>();
        WordsScene.Build();
        EngineHost.Step();
        Assert.Null(GameObject.Find("PlayerLabrador(Clone)"));
        Object.FindObjectOfType<EnglishStudyManager>().ChangePlayerSpeed("middle");
        Assert.False(player.isCanNextWord());
    }

    [Fact]
    public void ShowNextWordSpawnsLetterTilesUnderTheLetterCountGridAndWraps()
    {
        // Words begin at cat. Each ShowNextWord after the 3.1 s wait moves on through duck, apple
        // and back to cat, shows only that word's model and speaks it.
        EnglishStudyManager m = Words();
        Assert.Equal("3:CAT", Tiles(m));
        Assert.NotNull(GameObject.Find("cat(Clone)"));
        foreach (string expect in new[] { "4:DUCK", "5:APPLE", "3:CAT" })
        {
            EngineHost.Run(3.1f);
            m.ShowNextWord();
            EngineHost.Step();
            Assert.Equal(expect, Tiles(m));
            string word = expect.Substring(2).ToLower();
            Assert.Equal(new[] { word + "(Clone)" }, WordsScene.Words.Select(w => GameObject.Find(w + "(Clone)")).Where(g => g).Select(g => g.name));
            Assert.Equal(word, Spoken().Last());
            // A second call without the wait leaves the same word and tiles.
            m.ShowNextWord();
            EngineHost.Step();
            Assert.Equal(expect, Tiles(m));
        }
        Object.DestroyImmediate(m.transform.FindChild("4").gameObject);   // "duck" gets no tiles
        // With grid 4 gone, duck shows no tiles, and the next word apple still gets grid 5 with
        // its letters.
        EngineHost.Run(3.1f);
        m.ShowNextWord();
        EngineHost.Run(3.1f);
        m.ShowNextWord();
        EngineHost.Step();
        Assert.Equal("5:APPLE", Tiles(m));
    }

    [Fact]
    public void SpeedsSetSpeechRateAndCharacterSpeedInPairsAndCycle()
    {
        // Each named speed sets ReadSpeed with a paired speech rate and animator speed: slow
        // 0.1/0.33, middle 0.5/0.5, fast 1/0.7. Only that speed's speedSelect marker is lit.
        EnglishStudyManager m = Words();
        Animator anim = GameObject.Find("PlayerLabrador(Clone)").GetComponent<Animator>();
        TextToSpeechPlugin tts = TextToSpeechPlugin.GetInstance();
        var pairs = new[] { ("slow", 0.1f, 0.33f), ("middle", 0.5f, 0.5f), ("fast", 1f, 0.7f) };
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Run(3.1f);
            m.ChangePlayerSpeed(pairs[i].Item1);
            Assert.Equal((ReadSpeed)i, m.wordReadSpeed);
            Assert.Equal(pairs[i].Item2, tts.SpeechRate);
            Assert.Equal(pairs[i].Item3, anim.speed);
            Assert.Equal(new[] { i == 0, i == 1, i == 2 }, m.speedSelect.Select(g => g.activeSelf));
            // An immediate change is ignored and the speed stays; after a step the last spoken
            // line is still cat.
            m.ChangePlayerSpeed("slow");
            Assert.Equal((ReadSpeed)i, m.wordReadSpeed);
            EngineHost.Step();
            Assert.Equal("cat", Spoken().Last());
        }
        // Starting from fast, AutoChangeSpeed cycles through slow, middle and fast.
        foreach (ReadSpeed next in new[] { ReadSpeed.slow, ReadSpeed.middle, ReadSpeed.fast })
        {
            EngineHost.Run(3.1f);
            m.AutoChangeSpeed();
            Assert.Equal(next, m.wordReadSpeed);
        }
        // A slider value of 0.9 goes straight to the animator speed, and the speech rate becomes
        // 1.
        UISlider slider = new GameObject("Slider").AddComponent<UISlider>();
        slider.value = 0.9f;
        m.OnPlayerSpeedChange(slider);
        Assert.Equal(0.9f, anim.speed);
        Assert.Equal(1f, tts.SpeechRate);
    }

    EnglishDialogue Dialogue()
    {
        Begin();
        DialogueScene.Build();
        return Object.FindObjectOfType<EnglishDialogue>();
    }

    [Fact]
    public void NpcWalksThenAssessmentAsksTheFirstQuestion()
    {
        // The NPC walks right for about 3 s. By 3.1 s it is hidden, its FSM flag IsStartAssess is
        // true, and the panel is open with nothing spoken. A second later the first question and
        // its two answers show, and the question is spoken.
        EnglishDialogue d = Dialogue();
        GameObject npc = GameObject.Find("NPC");
        EngineHost.Run(2.9f);
        Assert.True(npc.transform.position.x > 1f);
        Assert.False(d.assessPanel.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(npc.activeSelf);
        Assert.Equal(true, ICode.FsmUtility.GetBehaviour(npc).stateMachine.GetVariable("IsStartAssess").Value);
        Assert.True(d.assessPanel.activeSelf);
        Assert.False(GameObject.Find("StartAssess"));
        Assert.Empty(Spoken());
        EngineHost.Run(1f);
        Assert.Equal("What is your name?", d.question.text);
        Assert.Equal(new[] { "My name is Tom.", "I am Tom." }, Answers(d));
        Assert.Equal(new[] { "What is your name?" }, Spoken());
    }

    static string[] Answers(EnglishDialogue d)
    {
        // Labels are ordered by descending local y, top to bottom as laid out.
        return d.answerGrid.GetComponentsInChildren<UILabel>().OrderBy(l => -l.transform.localPosition.y).Select(l => l.text).ToArray();
    }

    [Fact]
    public void HeardAnswersMoveOnOrAskAgainAndThePanelClosesAfterTheLast()
    {
        // Listening starts between 4.2 and 6.2 s. A wrong answer gets the retry line and keeps the
        // question, and listening resumes within 2.5 s. "my name is Tom" is close enough to move
        // on. Answering the last question closes the panel without another spoken line.
        EnglishDialogue d = Dialogue();
        SpeechPlugin stt = SpeechPlugin.GetInstance();
        EngineHost.Run(4.2f);
        Assert.False(stt.IsListening);
        EngineHost.Run(2f);
        Assert.True(stt.IsListening);
        EngineHost.Say("I like apples");
        EngineHost.Run(0.1f);
        Assert.Equal("You can say it again.", Spoken().Last());
        Assert.Equal("What is your name?", d.question.text);
        EngineHost.Run(2.5f);
        Assert.True(stt.IsListening);
        EngineHost.Say("my name is Tom");
        EngineHost.Run(2.5f);
        Assert.Equal("How old are you?", Spoken().Last());
        Assert.Equal(new[] { "I am five years old." }, Answers(d));
        EngineHost.Say("I am five years old");
        EngineHost.Run(3f);
        Assert.False(d.assessPanel.activeSelf);
        Assert.Equal("How old are you?", Spoken().Last());
        // SpeakOut speaks its first argument.
        d.SpeakOut("Please connect to the network!", "NoNetwork");
        Assert.Equal("Please connect to the network!", Spoken().Last());
    }

    [Fact]
    public void AnswersHeardThroughBaiduAreComparedToo()
    {
        EnglishDialogue d = Dialogue();
        // Switching to BaiduSTT with a local SpeechServer url makes the answers come from
        // microphone takes. The first heard phrase is rejected with the no-match log and the
        // second moves on. Two "[Baidu STT]" lines are logged in all.
        d._eGLMic.currentSttType = EnglishGLMicController.STTType.BaiduSTT;
        d.GetComponent<BaiduSTT>().url = SpeechServer.Start().Url;
        new GameObject("MicInput").AddComponent<EnglishGLIptController>();
        // Two takes of 0.6 s voice, from 0.5 s and from 2.5 s of microphone time.
        EngineHost.SetMicrophoneInput(RepeatTests.Burst(0.5f, 0.6f, 1.4f).Concat(RepeatTests.Burst(0f, 0.6f, 0f)).ToArray(), RepeatTests.Hz);
        EngineHost.Say("I like apples");
        EngineHost.Say("my name is Tom");
        EngineHost.Run(9f);
        Assert.Equal("You can say it again.", Spoken().Last());
        Assert.Contains("------------no----MatchCommand------", output.ToString());
        Assert.Equal("What is your name?", d.question.text);
        EngineHost.Run(6f);
        Assert.Equal("How old are you?", Spoken().Last());
        Assert.Equal(2, output.ToString().Split('\n').Count(l => l.StartsWith("[Baidu STT]")));
    }

    [Fact]
    public void AnAnswerCountsOnlyAboveHalfSimilarity()
    {
        // In a two-question dialogue, "red" is not close enough to "red green blue yellow" and
        // gets the retry line. "red green" is, and moves on to the next question.
        EnglishDialogue d = Dialogue();
        d.dialogue = new AssessDialogue { dialogue = new[] { new AssessData { question = "Colours?", anwser = new[] { "red green blue yellow" } }, new AssessData { question = "Next?", anwser = new[] { "yes" } } } };
        EngineHost.Run(4.2f);
        d.MatchAnswer("red");
        Assert.Equal("You can say it again.", Spoken().Last());
        Assert.Equal("Colours?", d.question.text);
        d.MatchAnswer("red green");
        Assert.Equal("Next?", d.question.text);
    }

    [Fact]
    public void EnglishMenuButtons()
    {
        // The menu starts with English speech. StudyNumber shows the number panel and letter
        // object, setLetterBg marks only "B" learned, and ShowMainPanel restores the main panel.
        Begin();
        DialogueScene.BuildMenu();
        EngineHost.Step();
        EnglishMenuUI menu = EnglishMenuUI.main;
        Assert.Equal(SpeechLocale.ENGLISH, TextToSpeechPlugin.GetInstance().Locale);
        menu.StudyNumber();
        Assert.Equal(new[] { false, true, true }, new[] { menu.MainPanel, menu.NumberPanel, menu.LetterObj }.Select(g => g.activeSelf));
        menu.setLetterBg("B");
        Assert.Equal(new[] { "letter", "learned", "letter" }, "ABC".Select(c => menu.LetterFrame.Find(c.ToString()).GetComponentInChildren<UI2DSprite>().sprite2D.name));
        menu.ShowMainPanel();
        Assert.Equal(new[] { true, false, false }, new[] { menu.MainPanel, menu.NumberPanel, menu.LetterObj }.Select(g => g.activeSelf));
        // Each of the eight buttons must load its scene. Back goes to GameScene, the value just
        // stored under PreviousScene, and two conversation stops are expected across the clicks.
        PlayerPrefs.SetString("PreviousScene", "GameScene");
        var buttons = new (System.Action, string)[] { (menu.RunnerGame, "EnglishLetterRunner"), (menu.WordStudy, "EnglishWord"), (menu.WordGame, "WordGame"),
            (menu.DialogueGame, "EnglishDialogue_ICode"), (menu.BackStudyHome, "EnglishStudyMain"), (menu.Back, "GameScene"),
            (menu.RestartDialogue, "EnglishDialogue_ICode"), (menu.DialogueBackMain, "EnglishStudyMain") };
        foreach (var (click, scene) in buttons)
        {
            click();
            EngineHost.Step();
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }
        Assert.Equal(2, DialogueManager.ConversationsStopped);
    }
}
