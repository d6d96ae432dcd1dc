/// <summary>
/// The pet's microphone controller: EnglishGLMicController driven by PlayerListenController.
/// </summary>
public class AIGLMicController : EnglishGLMicController
{
    /// <summary>
    /// Whether a take to play back exists.
    /// </summary>
    public bool isRepeat()
    {
        return AudioSouceSet && AudioSouceSet.clip;
    }

    public void PlayerLCon_EndOfListen()
    {
        throw new System.NotImplementedException();
    }

    public void PlayerLCon_EndOfSpeech()
    {
        throw new System.NotImplementedException();
    }
}
