/*
 * On enable, the NPC runs its Run animation along its DOTween path. Three seconds later it sets
 * the ICode state machine variable IsStartAssess, hides itself and activates the assessment
 * object.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class NPCSimpleController : MonoBehaviour
{
    public GameObject playerObj;
    public GameObject assessObj;

    public Animator anim;

    ICode.ICodeBehaviour behaviour;

    void OnEnable()
    {
        WalkOut();
    }

    private void WalkOut()
    {
        Debug.Log("-----------walk out -----------");

        anim.SetTrigger("Run");
        gameObject.GetComponent<DOTweenPath>().tween.Play();
        Invoke("StartAssess", 3f);
    }

    void StartAssess()
    {
        behaviour = ICode.FsmUtility.GetBehaviour(gameObject);
        behaviour.stateMachine.SetVariable("IsStartAssess", true);
        gameObject.SetActive(false);
        assessObj.SetActive(true);
    }
}
