using System;
using UnityEngine;

/// <summary>
/// Client of Baidu's speech-recognition REST API.
/// </summary>
public class BaiduSTT : MonoBehaviour
{
    public event Action<string> STTResultDeleget;
    public event Action STTFailedResultDeleget;

    public void VoiceToText(float[] data)
    {
        throw new NotImplementedException();
    }
}
