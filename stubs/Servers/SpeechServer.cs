// Stand-in for Baidu's speech-recognition REST API (vop.baidu.com/server_api, raw PCM upload): a local HTTP server that hears what the host said.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using LitJson;
using UnityEngine;

/// <summary>
/// POST of a take as 16-bit PCM (Content-Type audio/pcm;rate=16000): answers {"err_no":0,"err_msg":"success.","result":[phrase]}
/// with the phrase the host said next (EngineHost.Say), or err_no 3301 when none was said, 3300 for no audio.
/// Prints "[Baidu STT] seconds of audio: \"phrase\"" or "error &lt;err_no&gt;". Port: the setting SPEECH_PORT (LocalServer).
/// </summary>
public sealed class SpeechServer : LocalServer
{
    SpeechServer() : base("SPEECH_PORT", "/server_api?dev_pid=1737&cuid=pet&token=local", "Baidu STT")
    {
    }

    /// <summary>Starts the server once per process and returns it.</summary>
    public static SpeechServer Start()
    {
        return Once(() => new SpeechServer());
    }

    protected override void Answer(HttpListenerContext context)
    {
        MemoryStream audio = new MemoryStream();
        context.Request.InputStream.CopyTo(audio);
        string type = context.Request.ContentType ?? "";
        int rate;
        int.TryParse(type.Substring(type.IndexOf("rate=", StringComparison.Ordinal) + 5), out rate);
        string words = null;
        Dictionary<string, object> json = new Dictionary<string, object> { { "err_no", 3300 }, { "err_msg", "speech param error" }, { "sn", "1" } };
        if (audio.Length >= 2 && rate > 0 && type.StartsWith("audio/pcm"))
        {
            bool heard = EngineHost.TryHear(out words);
            json["err_no"] = heard ? 0 : 3301;
            json["err_msg"] = heard ? "success." : "speech quality error.";
            if (heard) json["result"] = new[] { words };
        }
        Console.WriteLine("[Baidu STT] " + (audio.Length / 2.0 / Math.Max(rate, 1)).ToString("0.00", CultureInfo.InvariantCulture) +
            " s of audio: " + (words == null ? "error " + json["err_no"] : "\"" + words + "\""));
        Send(context, JsonMapper.ToJson(json));
    }
}
