/*
 * Repeat action: doAction marks the controller busy and sets the state machine's boolean Repeat
 * variable, and SetIdleState clears it and disables the stop button. When StopAll fires in Repeat
 * status, the action flag is cleared and Reply is set to 0, which the controller treats as Idle.
 */
using UnityEngine;

public class Repeat : BaseActionDefinition 
{
    // Use this for initialization
    void Start()
    {
        PlayerListenController.StopAll += stopAll;
    }

    void OnDestroy()
    {
        PlayerListenController.StopAll -= stopAll;
    }

    public override void doAction()
    {
        Debug.Log("---------Repeat----------");
        ListionController.isDoAction = true;
        // Uses the Repeat variable, not Reply, so the idle prompt timer is not touched.
        ListionController.behaviour.stateMachine.SetVariable("Repeat", true);
    }

    public override void doMethodByName(string name)
    {
        Invoke(name, 0.5f);
    }

    void stopAll()
    {
        if (ListionController.currentStatus == PlayerListenStatus.Repeat)
        {
            print("Repeat_stopAll");
            ListionController.isDoAction = false;
            Stop();
        }
    }
    public void Stop()
    {
        ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
    }
    public override void SetIdleState()
    {
        ListionController.behaviour.stateMachine.SetVariable("Repeat", false);
        ListionController.SetStopButtonState(false);
    }
}
