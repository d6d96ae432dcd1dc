// Stand-in for the Adunion4Unity ads SDK wrapper: prints the video ads it is asked to show.
using UnityEngine;

public class Adunion4Unity
{
    public static readonly Adunion4Unity Instance = new Adunion4Unity();

    public void ShowVideoAd(string id)
    {
        Debug.Log("[Ad] video " + id);
    }
}
