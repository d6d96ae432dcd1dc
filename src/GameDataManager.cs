using UnityEngine;

/// <summary>
/// Saved progress of the bubble shooter (PlayerPrefs): the last level passed, stars per level and counters.
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public int getLevelNumber()
    {
        return PlayerPrefs.GetInt("BubbleLevel", 0);
    }

    public int getLevelStar(int level)
    {
        return PlayerPrefs.GetInt("BubbleStar" + level, 0);
    }

    /// <summary>
    /// Keeps the best result: the highest level passed and the most stars of each level.
    /// </summary>
    public void SaveLevel(int level, int stars)
    {
        if (level > getLevelNumber())
        {
            PlayerPrefs.SetInt("BubbleLevel", level);
        }
        if (stars > getLevelStar(level))
        {
            PlayerPrefs.SetInt("BubbleStar" + level, stars);
        }
    }

    public void AddCount(string counter)
    {
        PlayerPrefs.SetInt("Bubble" + counter, GetCount(counter) + 1);
    }

    private int GetCount(string counter)
    {
        return PlayerPrefs.GetInt("Bubble" + counter, 0);
    }

    public int getRainbowNumber()
    {
        return GetCount("Rainbow");
    }

    public int getCleanNumber()
    {
        return GetCount("Clean");
    }

    public int getExchangeNumber()
    {
        return GetCount("Exchange");
    }

    public int getShootNumber()
    {
        return GetCount("Shoot");
    }

    public int getBatterNumber()
    {
        return GetCount("Batter");
    }
}
