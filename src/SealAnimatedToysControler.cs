/*
 * Runs the seal's toy actions A, B and D. Each Action entry point does nothing while the player's
 * base-layer state is tagged EnterGame. Otherwise it hides every toy and then shows and animates
 * its own. The numbered A steps and ActionDW are follow-up calls that expect their action to be
 * showing. HideAction, reached from SealToyAnimationEnd, also flashes the fish when B ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SealAnimatedToysControler : MonoBehaviour
{
    public Animator playerAni;

    public GameObject gameobjA;
    public GameObject gameobjB;
    public GameObject gameobjD;
    Vector3 gameobjBPos;

    public Transform ball_body_parent;
    public Transform ball_out_parent;
    public Transform ball_posA1;
    public Transform ball_posA51;
    public Transform ball_posA52;
    public Transform actionB_path;
    public GameObject Fish;
    public Transform action_4;
    public Transform other;
    public GameObject actionD_water;

    private void Start()
    {
        // Captured once; both A and B are sent back here when hidden, so A reuses B's start point.
        gameobjBPos = gameobjB.transform.position;
    }

    public void ActionA1()
    {
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
        {
            return;
        }
        HideAllAction();

        if (gameobjA != null)
        {
            gameobjA.SetActive(true);
            gameobjA.transform.DOKill();
            // One jump of height 1 over 0.6 s, starting after a 0.5 s delay.
            gameobjA.transform.DOJump(ball_posA1.position, 1f, 1, 0.6f).SetDelay(0.5f);
        }
    }

    public void ActionA2()
    {
        // Once reparented, the ball follows the body until ActionA5 moves it to ball_out_parent.
        gameobjA.transform.parent = ball_body_parent;
    }

    public void ActionA3()
    {
    }

    public void ActionA4()
    {
        // Target equals the current position, so only the 0.5-high hop shows.
        gameobjA.transform.DOJump(gameobjA.transform.position, 0.5f, 1, 0.5f);
    }

    public void ActionA5()
    {
        gameobjA.transform.parent = ball_out_parent;
        gameobjA.transform.DOKill();
        gameobjA.transform.DOJump(ball_posA51.position, 0.6f, 1, 0.5f);
        // The 1.3 s delay lets the 0.5 s jump finish before the slide to ball_posA52 begins.
        gameobjA.transform.DOMove(ball_posA52.position, 0.5f).SetDelay(1.3f);
    }

    public void HideActionA()
    {
        if (gameobjA != null)
        {
            gameobjA.GetComponentInChildren<Animator>(true).Stop();
            gameobjA.SetActive(false);
            gameobjA.transform.position = gameobjBPos;
        }
    }

    public void ActionB()
    {
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
        {
            return;
        }
        HideAllAction();
        gameobjB.SetActive(true);
        gameobjB.transform.DOKill();
        gameobjB.transform.DOJump(actionB_path.position, 1f, 1, 0.6f).SetDelay(0.5f);

    }

    public void HideActionB()
    {
        if (gameobjB != null)
        {
            gameobjB.SetActive(false);
            gameobjB.transform.position = gameobjBPos;
        }
    }

    public void HideAction(string _alphabet)
    {
        // Cancels a pending WaitToHideB before the fish state is set again.
        StopCoroutine("WaitToHideB");

        if (Fish!=null)
        {
            Fish.SetActive(false);
        }

        if (_alphabet == "B")
        {
            HideActionB();

            // Started by name so that the StopCoroutine call above can cancel it.
            StartCoroutine("WaitToHideB");
        }
    }

    IEnumerator WaitToHideB()
    {
        Fish.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        Fish.SetActive(false);
    }

    public void ActionD()
    {
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
        {
            return;
        }
        HideAllAction();
        gameobjD.SetActive(true);

        if (action_4)
        {
            // D moves this whole object to action_4; HideActionD moves it back to other.
            transform.position = action_4.position;
        }
    }

    public void ActionDW()
    {
        actionD_water.SetActive(true);

        // Each call starts its own 1.2 s timer, and the first timer to finish hides the water.
        StartCoroutine(WaitToHideWater());
    }

    IEnumerator WaitToHideWater()
    {
        yield return new WaitForSeconds(1.2f);
        actionD_water.SetActive(false);
    }

    public void HideActionD()
    {
        if (gameobjD != null)
        {
            gameobjD.SetActive(false);
        }

        if (other)
        {
            transform.position = other.position;
        }
    }

    public void HideAllAction()
    {
        HideActionA();
        HideActionB();
        HideActionD();
    }
    private void OnDisable()
    {
        // Disabling the component leaves every toy hidden and this object at other.
        HideAllAction();
    }
}
