// Stand-in for Stan's IOS Native GameCenterManager: records and prints submitted achievement progress.
using System.Collections.Generic;
using UnityEngine;

public class GameCenterManager : MonoBehaviour
{
    /// <summary>Last reported percent per achievement id.</summary>
    public static readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();

    static GameCenterManager() { EngineHost.OnReset += Achievements.Clear; }

    public static void SubmitAchievementNoCache(float percent, string achievementId)
    {
        Achievements[achievementId] = percent;
        Debug.Log("[GameCenter] achievement " + achievementId + " " + percent + "%");
    }
}
