// Stand-in for the wiki summary server (as Wikipedia's page summaries): a local HTTP server answering from the article files in stubs/Servers/wiki/<lang>/<title>.txt (a first line saying what it is, then the text).
using System;
using System.Collections.Specialized;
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
        NameValueCollection query = context.Request.QueryString;
        string lang = query["lang"] ?? "", title = (query["title"] ?? "").Trim().ToLowerInvariant().Replace(' ', '_');
        int sentences;
        if (!int.TryParse(query["sentences"], out sentences)) sentences = 1;
        string file = Path.Combine(articles, lang, title + ".txt");
        if (context.Request.Url.AbsolutePath != "/summary" || title.Length == 0 || (lang + title).IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !File.Exists(file))
        {
            Send(context, "error: no article \"" + title + "\"", "text/plain; charset=utf-8", 404);
            return;
        }
        string text = File.ReadAllText(file);
        string[] parts = text.Substring(text.IndexOf('\n') + 1).Trim().Split(new[] { ". " }, StringSplitOptions.None);
        int n = Math.Max(1, Math.Min(sentences, parts.Length));
        Send(context, string.Join(". ", parts, 0, n) + (n < parts.Length ? "." : ""), "text/plain; charset=utf-8");
    }
}
