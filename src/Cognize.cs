/*
 * Drives the knowledge-lookup action: doAction sets Reply to 5, and a handler on the controller's
 * static StopAll event acts only in Cognize status, where it resets Reply to 0, clears the action
 * flag, sends empty speech to TTS under Baidu STT and hands back to listening through EndOfAction.
 */
using UnityEngine;

public class Cognize : BaseActionDefinition
{
    private const string TAG = "[Cognize]: ";

    void Start()
    {
        // Subscribing in Start and unsubscribing in OnDestroy keeps the static event from calling
        // into a destroyed component.
        PlayerListenController.StopAll += stopAll;
    }

    void OnDestroy()
    {
        PlayerListenController.StopAll -= stopAll;
    }

    public override void doAction()
    {
        Debug.Log("---------Cognize----------");
        ListionController.behaviour.stateMachine.SetVariable("Reply", 5);
    }

    public override void doMethodByName(string name)
    {
        Invoke(name, 0.5f);
    }
    public override void SetIdleState()
    {
        ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
    }

    void stopAll()
    {
        if (ListionController.currentStatus == PlayerListenStatus.Cognize)
        {
            print("[Cognize]: Cognize_stopAll");
            ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
            ListionController.isDoAction = false;
            if (ListionController._micctl.currentSttType == AIGLMicController.STTType.BaiduSTT)
            {
                ListionController.TTS.SpeakOut(string.Empty, "Empty");
            }
            ListionController.EndOfAction();
        }
    }
}
