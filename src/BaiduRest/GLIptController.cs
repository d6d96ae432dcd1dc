/*
 * Polls a microphone controller found in the scene once per frame, moves it through its states,
 * then writes its status, average volume and recorded seconds into three UI Text fields. Start
 * looks up the controller. LateUpdate first steps the state machine and then refreshes the labels,
 * so the text shows the state after this frame's transition. Each state asks the controller one
 * transition question, and the matching start call fires only when the answer is true.
 * ResetCharaterAction stops the controller from outside this loop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BaiduRest {
    /// <summary>
    /// Drives the EnglishGLMicController state cycle NONE → LISTEN → RECORD → PLAY → LISTEN each frame and
    /// shows its status, volume and recorded seconds.
    /// </summary>
    public class GLIptController : MonoBehaviour
    {
        public EnglishGLMicController _micctl;
        public Text statusTxt;
        public Text volumeTxt;
        public Text RecTimeTxt;

        // Use this for initialization
        void Start()
        {
            // Replaces any controller assigned in the Inspector with the first one found in the
            // scene. If none exists the field becomes null, and every later method here returns
            // early or does nothing.
            _micctl = GameObject.FindObjectOfType<EnglishGLMicController>();
        }

        void ProcessMicCtl()
        {
            if (_micctl == null)
            {return;}

            // Held at false, so the NONE and LISTEN guards below always pass.
            bool isTapOnScreen = false;

            switch (_micctl._Status)
            {
                case EnglishGLMicController.StatusEnum.NONE:
                    if (!isTapOnScreen)
                    {
                        _micctl.MStartListen(0.3f);
                    }
                    
                    break;

                case EnglishGLMicController.StatusEnum.LISTEN:
                    {
               
                        if (!isTapOnScreen)
                        {
                            if (_micctl.IsFromListenToRecord())
                            {
                                _micctl.MStartRecord();
                            }
                       
                        }

                    }
                    break;

                case EnglishGLMicController.StatusEnum.RECORD:
                    if (_micctl.IsFromRecordToPlay())
                    {
                        _micctl.MStartPlay();
                    }
                    break;

                case EnglishGLMicController.StatusEnum.PLAY:
                    if (_micctl.IsFromPlayToListen())
                    {
                        _micctl.MStartListen(0.3f);
                    }
                    break;
            }
        }
        void LateUpdate()
        {

            ProcessMicCtl();

            if (_micctl == null)
            {return;}
            statusTxt.text = _micctl._Status.ToString();
            volumeTxt.text = _micctl._AvgVol.ToString();
            RecTimeTxt.text = _micctl._Had_Rec_Secs.ToString();

        }
        public void ResetCharaterAction()
        {
            if (_micctl != null)
            {
                _micctl.MStop();
            }
        }
    }
}
