using UnityEngine;

/// <summary>
/// The panel that shows a looked-up fact while the pet reads it out.
/// </summary>
public class UICognizeInfo : MonoBehaviour
{
    public static UICognizeInfo instance;
    public TextToSpeech TTS;

    void Awake()
    {
        instance = this;
    }

    // While the panel shows a fact, taps on the room's objects are ignored (Interactable).
    void OnEnable()
    {
        UIMaskEvent.SetCognizeState(0);
    }

    void OnDisable()
    {
        UIMaskEvent.SetCognizeState(1);
    }

    public static UICognizeInfo Instance()
    {
        return instance;
    }

    public bool IsCognizeSpeak()
    {
        return gameObject.activeInHierarchy && TTS && TTS.IsSpeaking();
    }
}
