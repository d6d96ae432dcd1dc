/// <summary>
/// The pet's microphone controller: EnglishGLMicController driven by PlayerListenController.
/// </summary>
public class AIGLMicController : EnglishGLMicController
{
    void Awake()
    {
        MatchAnswer += Handle;
    }

    /// <summary>
    /// A take's text goes to the controller, which may then ask for the take to be played back.
    /// </summary>
    private void Handle(string text)
    {
        PlayerListenController.main.RepeatVoiceDelegate -= PlayBack;
        PlayerListenController.main.RepeatVoiceDelegate += PlayBack;
        PlayerListenController.main.handle(text);
    }

    private void PlayBack()
    {
        SendMessage("PlayerLCon_RepeatVoiceDelegate");
    }

    /// <summary>
    /// Whether a take to play back exists: from the end of a recording until listening starts again.
    /// </summary>
    public bool isRepeat()
    {
        return _Status == StatusEnum.PLAY && AudioSouceSet && AudioSouceSet.clip;
    }

    public void PlayerLCon_EndOfListen()
    {
        MStop();
    }

    public void PlayerLCon_EndOfSpeech()
    {
        MStartListen();
    }
}
