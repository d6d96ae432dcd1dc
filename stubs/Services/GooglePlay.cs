// Stand-in for Stan's Android Native Google Play games services: signed out until the host signs in; records achievements and scores.
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED = 0, STATE_CONNECTED = 1 }

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    static GooglePlayConnection() { EngineHost.OnReset += () => State = GPConnectionState.STATE_DISCONNECTED; }

    public static GPConnectionState State { get; private set; }

    /// <summary>The player signs in to Play games (host input).</summary>
    public static void HostSignIn() { State = GPConnectionState.STATE_CONNECTED; Debug.Log("[PlayGames] signed in"); }

    public static void HostSignOut() { State = GPConnectionState.STATE_DISCONNECTED; Debug.Log("[PlayGames] signed out"); }
}

public class GPAchievement
{
    public string Id { get; internal set; }
    public int CurrentSteps { get; internal set; }
    /// <summary>0 for an achievement that is unlocked at once rather than in steps.</summary>
    public int TotalSteps { get; internal set; }
    public bool Unlocked { get; internal set; }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    readonly Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
    public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

    /// <summary>Defines an achievement as the Play console would (scene/service data).</summary>
    public GPAchievement HostAddAchievement(string achievementId, int totalSteps)
    {
        return achievements[achievementId] = new GPAchievement { Id = achievementId, TotalSteps = totalSteps };
    }

    /// <summary>Null for an achievement the service does not know, as before loading.</summary>
    public GPAchievement GetAchievement(string achievementId)
    {
        GPAchievement a;
        return achievements.TryGetValue(achievementId, out a) ? a : null;
    }

    GPAchievement Record(string achievementId)
    {
        return GetAchievement(achievementId) ?? HostAddAchievement(achievementId, 0);
    }

    public void SetStepsImmediate(string achievementId, int numSteps)
    {
        GPAchievement a = Record(achievementId);
        a.CurrentSteps = a.TotalSteps > 0 ? Mathf.Min(numSteps, a.TotalSteps) : numSteps;
        Debug.Log("[PlayGames] steps " + achievementId + " " + a.CurrentSteps + (a.TotalSteps > 0 ? "/" + a.TotalSteps : ""));
        if (a.TotalSteps > 0 && a.CurrentSteps >= a.TotalSteps) UnlockAchievementById(achievementId);
    }

    public void UnlockAchievementById(string achievementId)
    {
        GPAchievement a = Record(achievementId);
        a.CurrentSteps = Mathf.Max(a.CurrentSteps, a.TotalSteps);
        if (!a.Unlocked) Debug.Log("[PlayGames] unlocked " + achievementId);
        a.Unlocked = true;
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        long best;
        if (!Scores.TryGetValue(leaderboardId, out best) || score > best) Scores[leaderboardId] = score;
        Debug.Log("[PlayGames] score " + leaderboardId + " " + score);
    }
}
