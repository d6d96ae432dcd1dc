/*
 * Tests PLayerStateManager's happy, hunger, clean and sleep values, the exp they give and its
 * levels, all kept in PlayerPrefs. Each test seeds the saved values before Pet adds the component.
 * AwayFor writes ExitTime so start-up sees time away. The tests check clamping to 0..100, saving,
 * exp only for rises, one level per change, decay while away, and the minute tick.
 */
using System;
using UnityEngine;
using Xunit;

public class CareTests
{
    static PLayerStateManager Pet()
    {
        // Both static instances are cleared so the pet does not find a HUD or upgrade object left
        // by an earlier test.
        UIHUD.instance = null;
        UIUpgrade.instance = null;
        GameObject go = new GameObject("Player");
        // A component added to an inactive object gets Awake only at SetActive(true).
        go.SetActive(false);
        PLayerStateManager state = go.AddComponent<PLayerStateManager>();
        go.SetActive(true);
        return state;
    }

    static void AwayFor(int seconds)
    {
        // ExitTime holds ticks as a string; subtracting seconds × TicksPerSecond (10,000,000)
        // dates the exit that many seconds back.
        PlayerPrefs.SetString("ExitTime", (DateTime.Now.Ticks - seconds * TimeSpan.TicksPerSecond).ToString());
    }

    [Fact]
    public void ChangesAreClampedSavedAndGiveExpForTheRiseOnly()
    {
        EngineHost.Reset();
        PlayerPrefsKey.SetStateHappyData(95);
        PLayerStateManager pet = Pet();
        Assert.Equal(1, pet.CurrentLevel);

        pet.ChangeValueHappy(10);
        Assert.Equal(100, pet.PlayerValueHappy);
        Assert.Equal(100, PlayerPrefsKey.GetStateHappyData());
        Assert.Equal(5, pet.CurrentExp);

        pet.ChangeValueHunger(-130);
        Assert.Equal(0, PlayerPrefsKey.GetStateHungerData());
        Assert.Equal(5, pet.CurrentExp);

        // 5 + 45 = 50 passes level 1's 45: level 2 with the 5 left over.
        pet.ChangeValueHunger(45);
        Assert.Equal(2, PlayerPrefsKey.GetGameCurrentLevelData());
        Assert.Equal(5, PlayerPrefsKey.GetGameCurrentExpData());
    }

    [Fact]
    public void OneLevelAtMostPerChange()
    {
        // 500 saved exp plus 10 from clean 50 to 60 is 510; crossing level 1's 45 leaves 465 but
        // stops at level 2.
        EngineHost.Reset();
        PlayerPrefsKey.SetGameCurrentExpData(500);
        PlayerPrefsKey.SetStateCleanData(50);
        PLayerStateManager pet = Pet();
        pet.ChangeValueClean(10);
        Assert.Equal(2, pet.CurrentLevel);
        Assert.Equal(465, pet.CurrentExp);
    }

    [Fact]
    public void TimeAwayLowersTheValuesAndSleepRisesOnlyAsleep()
    {
        // After 50 s away, awake values fall: sleep 80 to about 55, happy to about 92.5, clean to
        // about 85. Asleep, sleep instead rises from 20 to about 70 while hunger falls to about
        // 90, and the surplus time count is left at 0.
        EngineHost.Reset();
        PlayerPrefsKey.SetStateSleepData(80);
        AwayFor(50);
        PLayerStateManager pet = Pet();
        Assert.InRange(pet.PlayerValueSleep, 54.4f, 55.1f);
        Assert.InRange(pet.PlayerValueHappy, 92.3f, 92.6f);
        Assert.InRange(pet.PlayerValueClean, 84.6f, 85.1f);

        EngineHost.Reset();
        PlayerPrefsKey.SetStateSleepData(20);
        PlayerPrefsKey.SetStatePLayerIsSleepData(true);
        AwayFor(50);
        pet = Pet();
        Assert.InRange(pet.PlayerValueSleep, 69.9f, 71.1f);
        Assert.InRange(pet.PlayerValueHunger, 89.6f, 90.1f);
        Assert.Equal(0, PlayerPrefsKey.getSurplusTimeCount());
    }

    [Fact]
    public void TheMinuteTickCatchesUpAgain()
    {
        // ExitTime is set 10 s back after start-up. Nothing changes within 59 s, but by 61 s the
        // minute tick has applied a drop, leaving happy near 98.5.
        EngineHost.Reset();
        PLayerStateManager pet = Pet();
        AwayFor(10);
        EngineHost.Run(59f);
        Assert.Equal(100, pet.PlayerValueHappy);
        EngineHost.Run(2f);
        Assert.InRange(pet.PlayerValueHappy, 98.3f, 98.6f);
    }
}
