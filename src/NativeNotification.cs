/*
 * A component whose Start runs a seven-step loop with no work per step.
 */
using DG.Tweening;
using SA.Common.Animation;
using UnityEngine;


public class NativeNotification:MonoBehaviour{
	void Start(){
		for(int i=1;i<8;i++){

		}
	}
}
