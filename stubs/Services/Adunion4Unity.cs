// Stand-in for the Adunion4Unity ads SDK wrapper: records and prints the video ads it is asked to show.
using System.Collections.Generic;
using UnityEngine;

public class Adunion4Unity
{
    static Adunion4Unity instance;

    static Adunion4Unity() { EngineHost.OnReset += () => instance = null; }

    public static Adunion4Unity Instance { get { return instance ?? (instance = new Adunion4Unity()); } }

    public readonly List<string> VideosShown = new List<string>();

    public void ShowVideoAd(string id)
    {
        VideosShown.Add(id);
        Debug.Log("[Ad] video " + id);
    }
}
