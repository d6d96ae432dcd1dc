/*
 * Defers ImmediateReaction by running it in a coroutine that first yields a wait built from delay.
 */
using UnityEngine;
using System.Collections;

public abstract class DelayedReaction : Reaction
{
	public float delay;

	protected WaitForSeconds wait;

	/// <summary>
	/// Hides Reaction.Init rather than overriding it, so callers must hold a DelayedReaction
	/// reference for the wait to be created.
	/// </summary>
	public void Init()
	{
		// The wait is built once, so changing delay after Init has no effect.
		wait = new WaitForSeconds(delay);
		
		SpecificInit();
	}

	/// <summary>
	/// Also hides Reaction.React, so a call through a Reaction reference would run the reaction at
	/// once. The coroutine runs on the passed MonoBehaviour.
	/// </summary>
	public void React(MonoBehaviour monoBehaviour)
	{
		monoBehaviour.StartCoroutine(ReactCoroutine());
	}

	protected IEnumerator ReactCoroutine()
	{
		yield return wait;
		ImmediateReaction();
	}
}
