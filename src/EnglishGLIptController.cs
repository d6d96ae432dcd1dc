/*
 * Steps the mic controller's listen, record and play cycle once per frame. This happens only when
 * Baidu STT is selected and the player is marked as speaking. Each LateUpdate reads the
 * controller's status and, when the matching transition check passes, calls the next step. NONE
 * starts listening; LISTEN moves to recording once volume crosses the start threshold. RECORD
 * moves to playback after enough silence or near the length limit, and PLAY returns to listening
 * with a 0.3 second delay. ResetCharaterAction ends the cycle by returning the controller to NONE.
 */
using UnityEngine;

public class EnglishGLIptController : MonoBehaviour
{
    [HideInInspector]
    public EnglishGLMicController _micctl;

    void Start()
    {
        // Looked up by type, so the scene needs one EnglishGLMicController; without it
        // ProcessMicCtl returns at once.
        _micctl = FindObjectOfType<EnglishGLMicController>();
    }

    void ProcessMicCtl()
    {
        if (_micctl == null)
        {
            return;
        }
        if (EnglishDialogue.isPlayerSpeaking == false)
        {
            return;
        }


        bool breakFlag = false;
        switch (_micctl._Status)
        {
            case EnglishGLMicController.StatusEnum.NONE:
                {
                    if (breakFlag)
                    {
                        return;
                    }
                    // MStartListen also sets isPlayerSpeaking true and uses its default 0.3 second
                    // delay.
                    _micctl.MStartListen();
                    Debug.Log("--11111111-----EnglishGLMicController.StatusEnum.NONE--");
                    break;
                }
            case EnglishGLMicController.StatusEnum.LISTEN:
                {
                    if (breakFlag)
                    {
                        return;
                    }
                    if (_micctl.IsFromListenToRecord())
                    {
                        EnglishDialogue.isPlayerSpeaking = true;
                        Debug.Log("Listen To Record");
                        _micctl.MStartRecord();
                        Debug.Log("--2222222-----EnglishGLMicController.StatusEnum.LISTEN--");
                    }

                    break;
                }
            case EnglishGLMicController.StatusEnum.RECORD:
                {
                    if (_micctl.IsFromRecordToPlay())
                    {
                        Debug.Log("RecordToPlay");
                        EnglishDialogue.isPlayerSpeaking = true;
                        _micctl.MStartPlay();
                        Debug.Log("--333333-----EnglishGLMicController.StatusEnum.RECORD--");
                    }
                    break;
                }
            case EnglishGLMicController.StatusEnum.PLAY:
                {
                    if (_micctl.IsFromPlayToListen())
                    {
                        // During the delay the controller's Update skips volume sampling, so the
                        // tail of the playback is not taken as new speech.
                        _micctl.MStartListen(0.3f);
                        Debug.Log("--444444-----EnglishGLMicController.StatusEnum.PLAY--");
                    }
                    break;
                }
        }
    }

    void LateUpdate()
    {

		// LateUpdate runs after every Update in a frame, so the checks see the volume and timers
		// the controller computed this frame.
		if (_micctl != null && _micctl.currentSttType == EnglishGLMicController.STTType.BaiduSTT){
			ProcessMicCtl ();
		}
        
    }

    /// <summary>
    /// 当人物执行完一个动作的时候调用（这个是当人物传送到npc旁边的时候）
    /// </summary>
    public void ResetCharaterAction()
    {
        if (_micctl != null)
        {
            // MStop only acts when the controller is not already in NONE.
            _micctl.MStop();
        }
    }

}
