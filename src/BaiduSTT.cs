using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

/// <summary>
/// Client of Baidu's speech-recognition REST API.
/// </summary>
public class BaiduSTT : MonoBehaviour
{
    private const string TAG = "[BaiduSTT]: ";
    /// <summary>
    /// The API accepts 16-bit mono PCM at this rate.
    /// </summary>
    private const int Rate = 16000;
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    /// <summary>
    /// The API's address with its query, e.g. http://vop.baidu.com/server_api?dev_pid=1537&amp;cuid=…&amp;token=….
    /// </summary>
    public string url;

    public event Action<string> STTResultDeleget;
    public event Action STTFailedResultDeleget;

    /// <summary>
    /// Sends the take, recorded at the rate of the microphone controller beside it, resampled to
    /// 16000 Hz; the result is raised the next frame.
    /// </summary>
    public void VoiceToText(float[] data)
    {
        EnglishGLMicController mic = GetComponent<EnglishGLMicController>();
        double step = (mic ? mic._Mic_Rec_Freq : Rate) / (double)Rate;
        byte[] pcm = new byte[(int)(data.Length / step) * 2];
        for (int i = 0; i < pcm.Length / 2; i++)
        {
            int at = (int)(i * step);
            float f = at + 1 < data.Length ? Mathf.Lerp(data[at], data[at + 1], (float)(i * step - at)) : data[at];
            short s = (short)(Mathf.Clamp(f, -1f, 1f) * short.MaxValue);
            pcm[2 * i] = (byte)s;
            pcm[2 * i + 1] = (byte)(s >> 8);
        }
        ByteArrayContent body = new ByteArrayContent(pcm);
        body.Headers.ContentType = MediaTypeHeaderValue.Parse("audio/pcm;rate=" + Rate);
        StartCoroutine(Recognize(Post(body)));
    }

    private async Task<string> Post(HttpContent body)
    {
        HttpResponseMessage response = await client.PostAsync(url, body);
        return await response.Content.ReadAsStringAsync();
    }

    private IEnumerator Recognize(Task<string> request)
    {
        yield return null;
        string text = null;
        try
        {
            JsonData answer = JsonMapper.ToObject(request.Result);
            if ((int)answer["err_no"] == 0)
            {
                text = answer["result"].Count > 0 ? (string)answer["result"][0] : string.Empty;
            }
            else
            {
                Debug.LogError(TAG + answer["err_no"] + " " + answer["err_msg"]);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(TAG + e.GetBaseException().Message);
        }
        if (text == null)
        {
            if (STTFailedResultDeleget != null)
            {
                STTFailedResultDeleget();
            }
        }
        else if (STTResultDeleget != null)
        {
            STTResultDeleget(text);
        }
    }
}
