using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Interstitials of the room and menu scenes on Google Mobile Ad, kept across scenes: one is loaded at start and again
/// after each show.
/// </summary>
public class MobileAdsManager : MonoBehaviour
{
    public static MobileAdsManager main;

    void Awake()
    {
        if (main && main != this)
        {
            Destroy(gameObject);
            return;
        }
        main = this;
        DontDestroyOnLoad(gameObject);
        if (!GoogleMobileAd.IsInited)
        {
            GoogleMobileAd.Init();
        }
        if (!GoogleMobileAd.InterstitialReady)
        {
            GoogleMobileAd.LoadInterstitialAd();
        }
    }

    public bool IsInterstitialReady()
    {
        return GoogleMobileAd.InterstitialReady;
    }

    /// <summary>
    /// Shows an interstitial when one is ready, then loads sceneName when one is given.
    /// </summary>
    public void ShowInterstitialAds(string sceneName = null)
    {
        if (IsInterstitialReady())
        {
            GoogleMobileAd.ShowInterstitialAd();
            GoogleMobileAd.LoadInterstitialAd();
        }
        if (!string.IsNullOrEmpty(sceneName))
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    public void OnDestroy()
    {
        if (main == this)
        {
            main = null;
        }
    }
}
