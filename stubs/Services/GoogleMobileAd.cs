// Stand-in for Stan's Google Mobile Ad plugin: interstitials load on the next frame, are shown and printed; so are banners.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER = 1 }

public enum GADInAppResolution { RESOLUTION_FAILURE = 1 }

public interface GoogleMobileAdBanner
{
    int id { get; }
}

public static class GoogleMobileAd
{
    class Banner : GoogleMobileAdBanner
    {
        public int id { get; set; }
    }

    public static event Action OnInterstitialLoaded, OnInterstitialOpened;
    /// <summary>Raised when the player asks for an in-app purchase inside an ad: never, as no ad is seen.</summary>
    public static event Action<string> OnAdInAppRequest;

    public static bool IsInited { get; private set; }
    public static bool InterstitialReady { get; private set; }
    static readonly HashSet<int> banners = new HashSet<int>();
    static bool loading, showWhenLoaded;
    static int nextBannerId;

    static GoogleMobileAd()
    {
        EngineHost.OnReset += () =>
        {
            IsInited = InterstitialReady = loading = showWhenLoaded = false;
            nextBannerId = 0;
            banners.Clear();
            OnInterstitialLoaded = OnInterstitialOpened = null;
            OnAdInAppRequest = null;
        };
        EngineHost.OnFrame += dt => Frame();
    }

    public static void Init() { IsInited = true; }

    /// <summary>Loads an interstitial and shows it once loaded.</summary>
    public static void StartInterstitialAd()
    {
        LoadInterstitialAd();
        showWhenLoaded = IsInited;
    }

    public static void LoadInterstitialAd()
    {
        if (IsInited) loading = true;
    }

    public static void ShowInterstitialAd()
    {
        if (!InterstitialReady) return;
        InterstitialReady = false;
        Debug.Log("[Ad] interstitial");
        OnInterstitialOpened?.Invoke();
    }

    static void Frame()
    {
        // A load never fails in this stub: the next frame always marks the interstitial ready and
        // raises OnInterstitialLoaded, unlike a live ad request, which can come back with no ad.
        if (!loading) return;
        loading = false;
        InterstitialReady = true;
        OnInterstitialLoaded?.Invoke();
        if (showWhenLoaded)
        {
            showWhenLoaded = false;
            ShowInterstitialAd();
        }
    }

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        Banner b = new Banner { id = ++nextBannerId };
        banners.Add(b.id);
        Debug.Log("[Ad] banner " + b.id + " " + anchor + " " + size);
        return b;
    }

    public static void DestroyBanner(int id)
    {
        if (banners.Remove(id)) Debug.Log("[Ad] banner " + id + " removed");
    }

    public static void RecordInAppResolution(GADInAppResolution resolution)
    {
        Debug.Log("[Ad] in-app " + resolution);
    }
}
