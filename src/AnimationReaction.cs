/*
 * Fires an Animator trigger once the delay inherited from DelayedReaction has passed.
 */
using UnityEngine;

public class AnimationReaction : DelayedReaction
{
	public Animator animator;
	public string trigger;
	
	private int triggerHash;
	
	protected override void SpecificInit()
	{
		// The hash is computed once during Init, so later changes to trigger are ignored.
		triggerHash = Animator.StringToHash(trigger);
	}
	
	protected override void ImmediateReaction()
	{
		animator.SetTrigger(triggerHash);
	}
}
