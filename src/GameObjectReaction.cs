/*
 * Activates or deactivates a GameObject after the delay inherited from DelayedReaction.
 */
using UnityEngine;

public class GameObjectReaction : DelayedReaction
{
	public GameObject gameObject;
	public bool activeState;
	
	protected override void ImmediateReaction()
	{
		gameObject.SetActive(activeState);
	}
}
