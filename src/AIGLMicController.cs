/// <summary>
/// The pet's microphone controller: EnglishGLMicController driven by PlayerListenController.
/// </summary>
public class AIGLMicController : EnglishGLMicController
{
    /// <summary>
    /// A take's text goes to the controller, which may then ask for the take to be played back.
    /// An empty take, or any take while repeating, goes to the controller's RepeatVoice, never to
    /// the English study's esm, which the pet has none of.
    /// </summary>
    protected override void BaiduStt_STTResultDeleget(string text)
    {
        PlayerListenController.main.RepeatVoiceDelegate -= PlayBack;
        PlayerListenController.main.RepeatVoiceDelegate += PlayBack;
        if (text.Equals(string.Empty) || PlayerListenController.main.currentStatus == PlayerListenStatus.Repeat)
        {
            PlayerListenController.main.RepeatVoice();
        }
        else
        {
            PlayerListenController.main.handle(text);
        }
    }

    /// <summary>
    /// A take the recognizer could not make out is answered as an empty one.
    /// </summary>
    protected override void BaiduStt_STTFailedResultDeleget()
    {
        BaiduStt_STTResultDeleget(string.Empty);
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
