// Stand-in for Stan's IOS Native GameCenterManager: prints submitted achievement progress.
using UnityEngine;

public class GameCenterManager : MonoBehaviour
{
    public static void SubmitAchievementNoCache(float percent, string achievementId)
    {
        Debug.Log("[GameCenter] achievement " + achievementId + " " + percent + "%");
    }
}
