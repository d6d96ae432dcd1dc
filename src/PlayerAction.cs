/*
 * Handles everyday player actions: doAction sets Reply to 6, and doMethodByName runs one of the
 * named routines half a second later, the controller passing the command's ReactionName; each
 * routine only writes a log line.
 */
using UnityEngine;

public class PlayerAction : BaseActionDefinition {

    public override void doAction()
    {
        Debug.Log("---------PlayerAction----------");
        ListionController.behaviour.stateMachine.SetVariable("Reply", 6);
    }

    public override void doMethodByName(string name)
    {
        Invoke(name, 0.5f);
    }

    /// <summary>
    /// Private, yet reachable by name through Invoke.
    /// </summary>
    void BrushTeeth()
    {
        Debug.Log("---------BrushTeeth-------");
    }

    void TakeBath()
    {
        Debug.Log("------TakeBath----------");
    }

    void ToEat()
    {
        Debug.Log("----ToEat------------");
    }

    void ToRestroom()
    {
        Debug.Log("--------ToRestroom--------");
    }
    public override void SetIdleState()
    {
        ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
    }
}
