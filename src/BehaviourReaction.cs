/*
 * Enables or disables a component after the delay inherited from DelayedReaction.
 */
using UnityEngine;

public class BehaviourReaction : DelayedReaction 
{
	public Behaviour behaviour;
	public bool enabledState;

	protected override void ImmediateReaction()
	{
		behaviour.enabled = enabledState;
	}
}
