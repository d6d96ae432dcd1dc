/*
 * Holds dance data and the dance action. When dancing is allowed, doAction marks the controller
 * busy, enables the stop button, sets Reply to 4 and shows the dance UI; otherwise it sets Reply
 * to 0 and resumes listening at once. Next moves the dance UI on, and Stop, reached through
 * StopAll in Dancing status, hides it and ends the action.
 */
using UnityEngine;

[System.Serializable]
public class DanceType
{
    public new string name;
    public AudioClip bgm;
    public string Dancename;
}
public class Dancing : BaseActionDefinition
{
    public UIDance dance;
    /// <summary>
    /// False by default, so doAction refuses to dance until something sets it to true.
    /// </summary>
    public bool canDance = false;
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
        Debug.Log("---------Dancing----------");
        if (canDance)
        {
            ListionController.isDoAction = true;
            ListionController.SetStopButtonState(true);
            ListionController.behaviour.stateMachine.SetVariable("Reply", 4);
            if (dance != null)
            {
                // The dance UI is optional; every call on it is guarded against null.
                dance.ShowDance();
            }
        }
        else
        {
            ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
            ListionController.EndOfAction();
        }
    }
    public override void doMethodByName(string name)
    {
        Invoke(name, 0.5f);
    }

    public void Next()
    {
        if (dance != null)
        {
            dance.ButtonRight();
        }
    }

    void stopAll()
    {
        if (ListionController.currentStatus == PlayerListenStatus.Dancing)
        {
            print("Dancing_stopAll");
            ListionController.isDoAction = false;
            Stop();
        }
    }
    public void Stop()
    {
        if (dance != null)
        {
            dance.HideDance();
        }
        // Listening resumes even when no dance UI is assigned.
        ListionController.EndOfAction();
    }
    public override void SetIdleState()
    {
        ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
        // Disables the stop button that doAction enabled.
        ListionController.SetStopButtonState(false);
    }
}
