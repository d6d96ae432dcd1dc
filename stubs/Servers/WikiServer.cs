// Stand-in for the wiki summary server (as Wikipedia's page summaries): a local HTTP server answering from the article files in stubs/Servers/wiki/<lang>/<title>.txt.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// GET /summary?lang=en&amp;title=elephant&amp;sentences=1 gives the first sentences of the article, or 404 "error: …".
/// Binds 127.0.0.1 on the port of the setting WIKI_PORT (environment; unset or 0 = a free port).
/// </summary>
public sealed class WikiServer
{
    static WikiServer running;
    readonly TcpListener listener;
    readonly string articles;

    public string Url { get; private set; }

    WikiServer(int port, string articles)
    {
        this.articles = articles;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/summary";
        new Thread(Serve) { IsBackground = true, Name = "WikiServer" }.Start();
    }

    /// <summary>Starts the server once per process and returns it.</summary>
    public static WikiServer Start()
    {
        lock (typeof(WikiServer))
        {
            int port;
            int.TryParse(Environment.GetEnvironmentVariable("WIKI_PORT"), out port);
            return running ??= new WikiServer(port, Path.Combine(UnityEngine.Application.dataPath, "..", "stubs", "Servers", "wiki"));
        }
    }

    void Serve()
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            ThreadPool.QueueUserWorkItem(_ => Answer(client));
        }
    }

    void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            int status = 404;
            string body = "error: not found";
            if (request.Length > 1 && request[0] == "GET" && request[1].StartsWith("/summary?"))
                status = Summary(request[1].Substring(9), out body);
            byte[] content = Encoding.UTF8.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") +
                "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
        }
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
        string[] parts = File.ReadAllText(file).Trim().Split(new[] { ". " }, StringSplitOptions.None);
        int n = Math.Max(1, Math.Min(sentences, parts.Length));
        body = string.Join(". ", parts, 0, n) + (n < parts.Length ? "." : "");
        return 200;
    }
}
