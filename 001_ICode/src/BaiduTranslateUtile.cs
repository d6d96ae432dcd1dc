using System;

/// <summary>
/// Client of Baidu's translation REST API.
/// </summary>
[Serializable]
public class BaiduTranslateUtile
{
    /// <summary>
    /// Raised with the translated text, the id given to Translate and whether it is an answer.
    /// </summary>
    public event Action<string, string, bool> TranslateDeleget;

    public void Translate(string q, string from, string to, bool isAnwser, string id = "")
    {
        throw new NotImplementedException();
    }
}
