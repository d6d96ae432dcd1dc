/*
 * Shows and hides three toy objects for the character's actions. No action starts while layer 0 of
 * this object's Animator is in a state tagged EnterGame. Each starting method first calls
 * HideAllAction, so only one toy is active at a time. ActionA1 puts toy A back at its Start
 * position and jumps it to ball_posA1. ActionA2 to ActionA4 then move it further, so they need A1
 * to have shown it first. Disabling the component hides every toy.
 */
using UnityEngine;
using DG.Tweening;

public class BassetAnimatedToysControler : MonoBehaviour {

	Animator playerAni;
	public GameObject gameobjA,gameobjB,gameobjD;
	public Transform ball_posA1;
	Vector3 ballbeginpos;
	public Transform ball_posA31;
	public Transform ball_posA41;
	// Use this for initialization
	void Start () {
		 playerAni = GetComponent<Animator>();
		ballbeginpos = gameobjA.transform.position;
	}

	//叼飞盘1
	public void ActionA1(){
		if(playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
			return;
		HideAllAction();
		if(gameobjA!=null){
			gameobjA.transform.position = ballbeginpos;
			gameobjA.SetActive(true);
			// DOKill drops any tween still running on the toy, so a repeated A1 starts from the
			// reset position and is not overridden.
			gameobjA.transform.DOKill();
			gameobjA.transform.DOJump(ball_posA1.position,1,1,0.6f).SetDelay(0.5f);
		}
	}

	public void ActionA2(){
		gameobjA.transform.DOJump(gameobjA.transform.position,0.6f,3,2.5f);
	}

	public void ActionA3(){
		gameobjA.transform.DOKill();
		gameobjA.transform.DOMove(ball_posA31.position,1);
	}

	public void ActionA4(){
		gameobjA.transform.DOKill();
		gameobjA.transform.DOMove(ball_posA41.position,0.5f);
	}

	public void HideActionA(){
		if(gameobjA!=null){
			gameobjA.GetComponentInChildren<Animator>(true).Stop();
			gameobjA.SetActive(false);
		}
	}

	//小狗跳起来走动
	public void ActionB(){
		if(playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
			return;
		HideAllAction();
		if(gameobjB!=null){
			gameobjB.SetActive(true);
		}
	}
	public void HideActionB(){
		if(gameobjB!=null){
			gameobjB.SetActive(false);
		}
	}

	//刨地挖一个洞
	public void ActionD(){
		if(playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
			return;
		HideAllAction();
		gameobjD.SetActive(true);
	}
	public void HideActionD(){
		if(gameobjD!=null){
			gameobjD.SetActive(false);
		}
	}

	public void HideAllAction(){
		HideActionA();
		HideActionB();
		HideActionD();
	}

	void OnDisable(){
		HideAllAction();
	}
}
