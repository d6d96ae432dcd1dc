/*
 * Most members map one value to one PlayerPrefs key and use a default while the key is unsaved.
 * Care values are clamped to 0..100 on both read and write, and the level reads as at least 1.
 * Farm keys append the field name, so each field keeps its own use flag, tag and stage.
 * getSurplusTimeCount measures from the ticks that SaveExitTime stored earlier.
 */
using System;
using UnityEngine;

/// <summary>
/// Saved game values (coins, care, level, farm) on PlayerPrefs, and flags kept for one run.
/// </summary>
public static class PlayerPrefsKey
{
    /// <summary>
    /// These static fields are not saved, so they start from their initial values on each launch.
    /// </summary>
    public static bool isBotInited;
    public static string Locale = "en";
    public static bool IsFirstLoad = true;
    public static bool isStartGame;
    public static int changeRoomNumber;
    public static int changeRoomShowAdsNumber = 1;

    /// <summary>
    /// Stored under "PreviousScene" by SceneReaction and LivingRoomUIController.
    /// </summary>
    public static string previousSceneName
    {
        get
        {
            return PlayerPrefs.GetString("PreviousScene");
        }
    }

    public static int GetGameCoins()
    {
        return PlayerPrefs.GetInt("GameCoins", 0);
    }

    public static void AddGameCoins(int coins)
    {
        PlayerPrefs.SetInt("GameCoins", GetGameCoins() + coins);
    }

    public static float GetStateHappyData()
    {
        return GetCare("StateHappy");
    }

    public static void SetStateHappyData(float v)
    {
        SetCare("StateHappy", v);
    }

    public static float GetStateCleanData()
    {
        return GetCare("StateClean");
    }

    public static void SetStateCleanData(float v)
    {
        SetCare("StateClean", v);
    }

    public static float GetStateHungerData()
    {
        return GetCare("StateHunger");
    }

    public static void SetStateHungerData(float v)
    {
        SetCare("StateHunger", v);
    }

    public static float GetStateIntelligenceData()
    {
        return GetCare("StateIntelligence");
    }

    public static void SetStateIntelligenceData(float v)
    {
        SetCare("StateIntelligence", v);
    }

    public static float GetStateSleepData()
    {
        return GetCare("StateSleep");
    }

    public static void SetStateSleepData(float v)
    {
        SetCare("StateSleep", v);
    }

    /// <summary>
    /// Unsaved care reads as full (100), and out-of-range saved values are pulled back, e.g. a
    /// stored 130 reads as 100.
    /// </summary>
    static float GetCare(string key)
    {
        return Mathf.Clamp(PlayerPrefs.GetFloat(key, 100f), 0f, 100f);
    }

    /// <summary>
    /// Clamped before storing, so a call with -5 saves 0.
    /// </summary>
    static void SetCare(string key, float v)
    {
        PlayerPrefs.SetFloat(key, Mathf.Clamp(v, 0f, 100f));
    }

    public static int GetGameCurrentLevelData()
    {
        // A saved 0 or negative level still reads as 1.
        return Math.Max(1, PlayerPrefs.GetInt("GameLevel", 1));
    }

    public static void SetGameCurrentLevelData(int v)
    {
        PlayerPrefs.SetInt("GameLevel", v);
    }

    /// <summary>
    /// Unbounded; Farm.ChangeCurrentExp adds its gain to this value.
    /// </summary>
    public static float GetGameCurrentExpData()
    {
        return PlayerPrefs.GetFloat("GameExp", 0f);
    }

    public static void SetGameCurrentExpData(float v)
    {
        PlayerPrefs.SetFloat("GameExp", v);
    }

    public static bool GetStatePLayerIsSleepData()
    {
        return PlayerPrefs.GetInt("PlayerIsSleep", 0) == 1;
    }

    public static void SetStatePLayerIsSleepData(bool v)
    {
        PlayerPrefs.SetInt("PlayerIsSleep", v ? 1 : 0);
    }

    /// <summary>
    /// Saves DateTime.Now as a string of ticks.
    /// </summary>
    public static void SaveExitTime()
    {
        PlayerPrefs.SetString("ExitTime", DateTime.Now.Ticks.ToString());
    }

    /// <summary>
    /// Whole seconds since the saved exit time; 0 when none is saved (or it lies in the future).
    /// </summary>
    public static int getSurplusTimeCount()
    {
        long ticks;
        // A missing or non-numeric entry fails to parse, which counts as no elapsed time.
        if (!long.TryParse(PlayerPrefs.GetString("ExitTime"), out ticks))
        {
            return 0;
        }
        // Integer division drops partial seconds, e.g. 1.9 s of ticks gives 1.
        long seconds = (DateTime.Now.Ticks - ticks) / TimeSpan.TicksPerSecond;
        // A clock set back makes seconds negative, giving 0. Math.Min caps a huge gap before the
        // cast so it cannot overflow.
        return seconds > 0 ? (int)Math.Min(seconds, int.MaxValue) : 0;
    }

    /// <summary>
    /// Fields with the same name would share these keys and their values.
    /// </summary>
    public static bool GetFameIsUse(string fieldName)
    {
        return PlayerPrefs.GetInt("FarmFieldUse_" + fieldName, 0) == 1;
    }

    public static void SetFameIsUse(string fieldName, bool isUse)
    {
        PlayerPrefs.SetInt("FarmFieldUse_" + fieldName, isUse ? 1 : 0);
    }

    public static int GetFameTagNum(string fieldName)
    {
        return PlayerPrefs.GetInt("FarmFieldTag_" + fieldName, 0);
    }

    public static void SetFameTagNum(string fieldName, int tag)
    {
        PlayerPrefs.SetInt("FarmFieldTag_" + fieldName, tag);
    }

    /// <summary>
    /// Farm.State reads this as the field's growth stage, 0 when unsaved.
    /// </summary>
    public static int GetFameTypeNum(string fieldName)
    {
        return PlayerPrefs.GetInt("FarmFieldType_" + fieldName, 0);
    }

    public static void SetFameTypeNum(string fieldName, int type)
    {
        PlayerPrefs.SetInt("FarmFieldType_" + fieldName, type);
    }

    public static int GetFameFieldPlantNum(int plantTag)
    {
        return PlayerPrefs.GetInt("FarmPlantNum_" + plantTag, 0);
    }

    /// <summary>
    /// Adds num to the harvest count of the plant (FarmField passes 1 per plant sold).
    /// </summary>
    public static void SetFameFieldPlantNum(int plantTag, int num)
    {
        // Read-modify-write: with 3 saved, a call with 1 stores 4.
        PlayerPrefs.SetInt("FarmPlantNum_" + plantTag, GetFameFieldPlantNum(plantTag) + num);
    }

    public static void SetGameGuideIsUse()
    {
        PlayerPrefs.SetInt("GameGuideIsUse", 1);
    }
}
