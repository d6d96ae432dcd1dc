/*
 * Defines the shared shape of the action scripts: a link back to the listening controller, spoken
 * sub-instructions that map to method names and replies, and overridable hooks for running, idling
 * and cancelling a delayed idle.
 */
using UnityEngine;

[System.Serializable]
public class SubAction
{
    public string instruction;
    public string ActionMethodName;
    public string[] reply;
}


public abstract class BaseActionDefinition : MonoBehaviour
{
    public PlayerListenController ListionController;
    /// <summary>
    /// Matched by the controller against follow-up speech; ActionMethodName is the method
    /// doMethodByName runs.
    /// </summary>
    public SubAction[] subInstructions;
    public abstract void doAction();

    public virtual void doMethodByName(string name)
    {

    }
    public virtual void SetIdleState()
    {
        
    }

    public virtual void StopInvokeSetIdle()
    {

    }
}
