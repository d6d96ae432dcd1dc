using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Client of Baidu's translation REST API.
/// </summary>
[Serializable]
public class BaiduTranslateUtile
{
    private const string TAG = "[BaiduTranslateUtile]: ";
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

    /// <summary>
    /// The API's address, e.g. http://api.fanyi.baidu.com/api/trans/vip/translate.
    /// </summary>
    public string url;
    public string appid;
    public string key;

    /// <summary>
    /// Raised with the translated text, the id given to Translate and whether it is an answer.
    /// </summary>
    public event Action<string, string, bool> TranslateDeleget;

    /// <summary>
    /// Waits for the answer, so TranslateDeleget is raised before this returns; a failed request
    /// is logged and raises nothing.
    /// </summary>
    public void Translate(string q, string from, string to, bool isAnwser, string id = "")
    {
        string salt = Environment.TickCount64.ToString();
        string sign = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(appid + q + salt + key)));
        Dictionary<string, string> form = new Dictionary<string, string>
        {
            { "q", q }, { "from", from }, { "to", to }, { "appid", appid }, { "salt", salt }, { "sign", sign }
        };
        string result;
        try
        {
            HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            JsonData answer = JsonMapper.ToObject(response.Content.ReadAsStringAsync().Result);
            if (answer.ContainsKey("error_code"))
            {
                Debug.LogError(TAG + answer["error_code"] + " " + answer["error_msg"]);
                return;
            }
            List<string> lines = new List<string>();
            foreach (JsonData line in answer["trans_result"])
            {
                lines.Add((string)line["dst"]);
            }
            result = string.Join("\n", lines);
        }
        catch (Exception e)
        {
            Debug.LogError(TAG + e.GetBaseException().Message);
            return;
        }
        if (TranslateDeleget != null)
        {
            TranslateDeleget(result, id, isAnwser);
        }
    }
}
