using UnityEngine;

public class MobileAdsManager : MonoBehaviour
{
    public static MobileAdsManager main;

    public bool IsInterstitialReady()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Shows an interstitial when one is ready, then loads sceneName when one is given.
    /// </summary>
    public void ShowInterstitialAds(string sceneName = null)
    {
        throw new System.NotImplementedException();
    }

    public void OnDestroy()
    {
        throw new System.NotImplementedException();
    }
}
