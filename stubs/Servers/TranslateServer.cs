// Stand-in for Baidu's translation REST API (fanyi-api, /api/trans/vip/translate): a local HTTP server whose translation of a text is the text itself.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using LitJson;

/// <summary>
/// A form POST with q, from, to, appid, salt, sign; answers {"from","to","trans_result":[{"src","dst"}]} per line of q,
/// or {"error_code":"54000","error_msg":…} when a parameter is missing. Prints "[Translate] from→to: q".
/// Port: the setting TRANSLATE_PORT (LocalServer).
/// </summary>
public sealed class TranslateServer : LocalServer
{
    TranslateServer() : base("TRANSLATE_PORT", "/api/trans/vip/translate", "Translate")
    {
    }

    /// <summary>Starts the server once per process and returns it.</summary>
    public static TranslateServer Start()
    {
        return Once(() => new TranslateServer());
    }

    protected override void Answer(HttpListenerContext context)
    {
        string query = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        Send(context, Translation(HttpUtility.ParseQueryString(query, Encoding.UTF8)));
    }

    static string Translation(NameValueCollection p)
    {
        foreach (string name in new[] { "q", "from", "to", "appid", "salt", "sign" })
            if (string.IsNullOrEmpty(p[name]))
                return JsonMapper.ToJson(new Dictionary<string, string> { { "error_code", "54000" }, { "error_msg", "PARAM_FROM_TO_OR_Q_EMPTY" } });
        Console.WriteLine("[Translate] " + p["from"] + "→" + p["to"] + ": " + p["q"]);
        List<Dictionary<string, string>> lines = new List<Dictionary<string, string>>();
        foreach (string line in p["q"].Split('\n'))
            lines.Add(new Dictionary<string, string> { { "src", line }, { "dst", line } });
        return JsonMapper.ToJson(new Dictionary<string, object> { { "from", p["from"] }, { "to", p["to"] }, { "trans_result", lines } });
    }
}
