using System;
using UnityEngine;

/// <summary>
/// Asks a wiki server over HTTP for a topic's summary.
/// </summary>
public class WikiLoader : MonoBehaviour
{
    public static WikiLoader instance;

    /// <summary>
    /// Calls back with the summary, or with a text containing "error".
    /// </summary>
    public void getWikiInfo(string query, string language, Action<string> callback, int count)
    {
        throw new NotImplementedException();
    }
}
