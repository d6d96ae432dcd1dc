/*
 * Drives the math scene in each of its three modes, with the mode chosen through a PlayerPrefs
 * key. Spoken lines come from "[TTS] " console output, and items are counted among the objects
 * tagged "NumberKnow". Open resets the host, builds the scene and steps once before any level key
 * is written. The helpers poll in 0.25 s steps: LearnRound waits for a numeral, AnswerTest clicks
 * the shown count until a new line is spoken, and AnswerArith waits for "Equal" and answers from
 * the two numerals and the sign. Tests check speech order, progress, level changes and wrapping,
 * and cleanup between rounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MathTests
{
    /// <summary>
    /// Indexed by digit, so Words[3] is "Three"; used to build the sentences the arithmetic test
    /// expects.
    /// </summary>
    static readonly string[] Words = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
    StringWriter output;
    MathKnowledge m;

    // The Math scene of the example in mode 1 learn, 2 test, 3 arithmetic; levels set after Start.
    MathKnowledge Open(int mode, string levelKey = null, int level = 0)
    {
        EngineHost.Reset();
        PlayerListenController.main = null;
        output = new StringWriter();
        Console.SetOut(output);
        PlayerPrefs.SetInt("MatkKnowledgeType", mode);
        MathScene.Build();
        EngineHost.Step();
        if (levelKey != null)
            PlayerPrefs.SetInt(levelKey, level);
        return m = UnityEngine.Object.FindObjectOfType<MathKnowledge>();
    }

    List<string> Spoken()
    {
        // Strips a trailing "\r" before matching, so exact comparisons hold with CRLF line ends;
        // nothing else is trimmed.
        return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("[TTS] ")).Select(l => l.Substring(6)).ToList();
    }

    static GameObject[] Tagged() { return GameObject.FindGameObjectsWithTag("NumberKnow"); }
    /// <summary>
    /// Every tagged object whose name does not start with "Number" counts as an item, so numerals
    /// are left out of the count.
    /// </summary>
    static int Items() { return Tagged().Count(g => !g.name.StartsWith("Number")); }

    static int Numeral(Transform at)
    {
        // Matches a numeral within 0.01 units of the given spot and reads the character after
        // "Number", so "Number7" gives 7; -1 means no numeral is there.
        GameObject n = Tagged().FirstOrDefault(g => g.name.StartsWith("Number") && Vector3.Distance(g.transform.position, at.position) < 0.01f);
        return n == null ? -1 : n.name[6] - '0';
    }

    // Waits until a learn round shows its numeral and returns the count of items shown.
    int LearnRound()
    {
        // Polls at most 40 × 0.25 s = 10 s before asserting that a numeral appeared.
        for (int i = 0; i < 40 && Numeral(m.NumberLearnPos) < 0; i++) EngineHost.Run(0.25f);
        Assert.True(Numeral(m.NumberLearnPos) >= 0, "no numeral");
        // A learn round is consistent only when the numeral shown equals the number of items
        // shown.
        Assert.Equal(Numeral(m.NumberLearnPos), Items());
        return Items();
    }

    /// <summary>
    /// ItemsAreRemovedByTagBetweenRounds shows that tagged objects remain 1.9 s after ResetCognize
    /// and are gone by 2.1 s, so waiting 2.1 s lets a round's cleanup finish.
    /// </summary>
    void Tap() { m.ResetCognize(); EngineHost.Run(2.1f); }

    // Answers the next test question with the count of items shown (a taken answer is spoken).
    int AnswerTest()
    {
        // Up to 60 polls, 15 s in all. A click that produces no new speech, for example before a
        // question is ready, is ignored and polling goes on.
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Run(0.25f);
            int n = Items(), spoken = Spoken().Count;
            m.ClickTestNumberList(n);
            if (Spoken().Count > spoken) return n;
        }
        throw new Exception("no test question answered");
    }

    // Once "Equal" is said, answers the sum of the numerals and sign shown; returns (left, right, plus).
    (int, int, bool) AnswerArith()
    {
        for (int i = 0; i < 100; i++)
        {
            EngineHost.Run(0.25f);
            int l = Numeral(m.LeftNumberPos), r = Numeral(m.RightNumberPos);
            // Waits until both numerals are placed and the last spoken word is "Equal".
            if (l < 0 || r < 0 || Spoken().LastOrDefault() != "Equal") continue;
            // The sign is read from whether the plus object is shown; hidden means minus, so 5 and
            // 3 with plus hidden are answered 2.
            bool plus = m.AddObj.gameObject.activeSelf;
            m.ClickArithList(plus ? l + r : l - r);
            return (l, r, plus);
        }
        throw new Exception("no sum answered");
    }

    [Fact]
    public void MenuStoresModeAndLoadsMath()
    {
        EngineHost.Reset();
        MathMenuUI menu = new GameObject("MathMenu").AddComponent<MathMenuUI>();
        menu.GoMathScene("Three");
        EngineHost.Step();
        Assert.Equal(3, PlayerPrefs.GetInt("MatkKnowledgeType", 1));
        Assert.Equal("Math", SceneManager.GetActiveScene().name);
        menu = new GameObject("MathMenu").AddComponent<MathMenuUI>();
        menu.GoMathScene("Other");
        EngineHost.Step();
        Assert.Equal(3, PlayerPrefs.GetInt("MatkKnowledgeType", 1));
    }

    [Fact]
    public void LearnRoundCountsAloudAndAdvances()
    {
        Open(1, "LearnNumberLevel", 3);
        Assert.Equal(PlayerPrefsKey.GetGameCoins().ToString(), m.CoinLabel.text);
        EngineHost.Run(1.9f);
        Assert.False(m.LevelLearnPanel.activeSelf);
        Assert.Equal(3, LearnRound());
        Assert.True(m.LevelLearnPanel.activeSelf);
        Assert.True(m.LearnGuide.activeSelf);
        Assert.Equal(new[] { "One", "Two", "Three" }, Spoken());
        Tap();
        Assert.False(m.LearnGuide.activeSelf);
        // One finished round adds 0.2. The levels-up test needs five taps before the level rises,
        // so 5 × 0.2 fills one level.
        Assert.Equal(0.2f, m.Progress.value, 3);
        Assert.Equal("Three", Spoken().Last());
        Assert.Equal(2, LearnRound());
        Assert.Equal(new[] { "One", "Two" }, Spoken().Skip(4));
    }

    [Fact]
    public void TestAnswerWrongThenRight()
    {
        Open(2, "TestNumberLevel", 3);
        // Waits 3.5 s for the test panel, which shows three items.
        EngineHost.Run(3.5f);
        Assert.True(m.LevelTestPanel.activeSelf);
        Assert.Equal(3, Items());
        m.ClickTestNumberList(2);
        EngineHost.Run(1.1f);
        // Five lines: the counting of the three items, the clicked "Two", then "Wrong Number".
        Assert.Equal(new[] { "One", "Two", "Three", "Two", "Wrong Number" }, Spoken());
        // A wrong answer places no numeral at the test spot; the right one places it at once,
        // before any further time passes.
        Assert.Equal(-1, Numeral(m.NumberTestPos));
        m.ClickTestNumberList(3);
        Assert.Equal(3, Numeral(m.NumberTestPos));
        EngineHost.Run(1.1f);
        Assert.Equal(new[] { "Three", "Great, you are brilliant" }, Spoken().Skip(5));
        Assert.Equal(0.2f, m.Progress.value, 3);
    }

    [Fact]
    public void ArithmeticAnswerSpeaksTheSentence()
    {
        Open(3);
        EngineHost.Run(2.1f);
        Assert.True(m.LevelArithmeticPanel.activeSelf && m.EqualObj.gameObject.activeSelf);
        var (l, r, plus) = AnswerArith();
        int result = plus ? l + r : l - r;
        Assert.Equal(result, Numeral(m.ResultPos));
        Assert.Equal(result, Items());
        string op = plus ? "plus" : "minus";
        Assert.Equal(new[] { Words[l], op, Words[r], "Equal", Words[result] }, Spoken());
        EngineHost.Run(5);
        Assert.Equal(new[] { Words[l], op, Words[r], "equal", Words[result], "Great, you are brilliant" }, Spoken().Skip(5));
        Assert.Equal(0.2f, m.Progress.value, 3);
    }

    [Fact]
    public void BackToMenuStopsAndLoadsMenu()
    {
        Open(1);
        EngineHost.Run(2.1f);
        m.BackToMenu();
        EngineHost.Step();
        Assert.Equal("MathMenu", SceneManager.GetActiveScene().name);
        int spoken = Spoken().Count;
        EngineHost.Run(5);
        Assert.Equal(spoken, Spoken().Count);
    }

    [Fact]
    public void LearnDrawNeverRepeatsThePreviousCount()
    {
        Open(1, "LearnNumberLevel", 5);
        var counts = new List<int>();
        for (int i = 0; i < 12; i++) { counts.Add(LearnRound()); Tap(); }
        Assert.Equal(5, counts[0]);
        Assert.Equal(4, counts[1]);
        Assert.Equal(6, counts[6]);
        for (int i = 1; i < counts.Count; i++) Assert.NotEqual(counts[i - 1], counts[i]);
        Assert.All(counts.Take(6), c => Assert.InRange(c, 0, 5));
    }

    [Fact]
    public void LearnLevelsUpThenSwitchesToTestAfterNine()
    {
        Open(1);
        for (int i = 0; i < 5; i++) { LearnRound(); Assert.False(m.MoveCoin.activeSelf); Tap(); }
        Assert.True(m.MoveCoin.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("LearnNumberLevel", 0));
        PlayerPrefs.SetInt("LearnNumberLevel", 9);
        for (int i = 0; i < 10; i++) { LearnRound(); Tap(); }
        Assert.Equal("You are so powerful, come and test it", Spoken().Last());
        Assert.False(m.LevelLearnPanel.activeSelf);
        Assert.Equal(9, PlayerPrefs.GetInt("LearnNumberLevel", 0));
        EngineHost.Run(2.1f);
        Assert.True(m.LevelTestPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("TestNumberLevel", 0));
        Assert.Equal(1, AnswerTest());
    }

    [Fact]
    public void TestEndsAfterNineAndLearningRestartsAtOne()
    {
        Open(2, "TestNumberLevel", 9);
        Assert.Equal(9, AnswerTest());
        for (int i = 0; i < 9; i++) Assert.InRange(AnswerTest(), 1, 8);
        Assert.Equal("You are so powerful", Spoken().Last());
        Assert.False(m.LevelTestPanel.activeSelf);
        EngineHost.Run(4.1f);
        Assert.True(m.LevelLearnPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("LearnNumberLevel", 0));
        Assert.Equal(1, LearnRound());
    }

    [Fact]
    public void ArithmeticResultsStayWithinZeroToNineAndLevelsWrap()
    {
        Open(3, "ArithmeticLevel", 9);
        for (int i = 0; i < 12; i++)
        {
            var (l, r, plus) = AnswerArith();
            Assert.InRange(plus ? l + r : l - r, 0, 9);
            Assert.InRange(l, 0, 8);
            if (i == 9) Assert.Equal(1, PlayerPrefs.GetInt("ArithmeticLevel", 0));
        }
    }

    [Fact]
    public void ItemsAreRemovedByTagBetweenRounds()
    {
        Open(1, "LearnNumberLevel", 4);
        Assert.Equal(4, LearnRound());
        GameObject stray = new GameObject("Stray");
        m.ResetCognize();
        EngineHost.Run(1.9f);
        Assert.Equal(5, Tagged().Length);
        EngineHost.Run(0.2f);
        Assert.Empty(Tagged());
        Assert.True(stray != null && m.ShowItems.All(t => t != null) && m.Numbers.All(t => t != null));
    }
}
