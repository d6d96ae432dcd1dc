// Stand-in for the wiki summary server (as Wikipedia's page summaries): a local HTTP server answering from the article files in stubs/Servers/wiki/<lang>/<title>.txt (a first line saying what it is, then the text).
using System;
using System.IO;
using System.Net;

/// <summary>
/// GET /summary?lang=en&amp;title=elephant&amp;sentences=1 gives the first sentences of the article, or 404 "error: …".
/// Port: the setting WIKI_PORT (LocalServer).
/// </summary>
public sealed class WikiServer : LocalServer
{
    readonly string articles = Path.Combine(UnityEngine.Application.dataPath, "..", "stubs", "Servers", "wiki");

    WikiServer() : base("WIKI_PORT", "/summary", "Wiki")
    {
    }

    /// <summary>Starts the server once per process and returns it.</summary>
    public static WikiServer Start()
    {
        return Once(() => new WikiServer());
    }

    protected override void Answer(HttpListenerContext context)
    {
        string request = context.Request.RawUrl;
        int status = 404;
        string body = "error: not found";
        if (context.Request.HttpMethod == "GET" && request.StartsWith("/summary?"))
            status = Summary(request.Substring(9), out body);
        Send(context, body, "text/plain; charset=utf-8", status);
    }

    int Summary(string query, out string body)
    {
        string lang = "", title = "";
        int sentences = 1;
        foreach (string pair in query.Split('&'))
        {
            string[] kv = pair.Split('=', 2);
            string value = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            if (kv[0] == "lang") lang = value;
            else if (kv[0] == "title") title = value.Trim().ToLowerInvariant().Replace(' ', '_');
            else if (kv[0] == "sentences") int.TryParse(value, out sentences);
        }
        string file = Path.Combine(articles, lang, title + ".txt");
        if (title.Length == 0 || lang.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || title.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !File.Exists(file))
        {
            body = "error: no article \"" + title + "\"";
            return 404;
        }
        string text = File.ReadAllText(file);
        string[] parts = text.Substring(text.IndexOf('\n') + 1).Trim().Split(new[] { ". " }, StringSplitOptions.None);
        int n = Math.Max(1, Math.Min(sentences, parts.Length));
        body = string.Join(". ", parts, 0, n) + (n < parts.Length ? "." : "");
        return 200;
    }
}
