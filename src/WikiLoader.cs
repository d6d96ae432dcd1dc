using System;
using System.Collections;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// Asks a wiki server over HTTP for a topic's summary.
/// </summary>
public class WikiLoader : MonoBehaviour
{
    public static WikiLoader instance;
    /// <summary>
    /// The server's summary address; the query is added as ?lang=&amp;title=&amp;sentences=.
    /// </summary>
    public string url;
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Calls back with the summary, or with a text containing "error".
    /// </summary>
    public void getWikiInfo(string query, string language, Action<string> callback, int count)
    {
        string request = url + "?lang=" + Uri.EscapeDataString(language) + "&title=" + Uri.EscapeDataString(query.Trim()) + "&sentences=" + count;
        StartCoroutine(Load(request, callback));
    }

    private IEnumerator Load(string request, Action<string> callback)
    {
        System.Threading.Tasks.Task<string> answer;
        try
        {
            answer = client.GetStringAsync(request);
        }
        catch (Exception e)
        {
            answer = System.Threading.Tasks.Task.FromException<string>(e);
        }
        yield return null;
        string text;
        try
        {
            text = answer.Result;
        }
        catch (Exception e)
        {
            text = "error: " + e.GetBaseException().Message;
        }
        callback(text);
    }
}
