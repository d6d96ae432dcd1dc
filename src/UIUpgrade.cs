using UnityEngine;

/// <summary>
/// The level-up panel: shown on each level-up, which pays the new level's reward.
/// </summary>
public class UIUpgrade : MonoBehaviour
{
    public static UIUpgrade instance;
    public GameObject panel;

    void Awake()
    {
        instance = this;
    }

    public static void Show()
    {
        instance.panel.SetActive(true);
        PlayerPrefsKey.AddGameCoins(PLayerStateManager.instance.GetLevelReward());
    }
}
