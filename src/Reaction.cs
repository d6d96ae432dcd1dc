/*
 * Base asset for a reaction. Init runs the SpecificInit hook, and React runs ImmediateReaction at
 * once, ignoring its MonoBehaviour argument.
 */
using UnityEngine;

public abstract class Reaction : ScriptableObject 
{
	/// <summary>
	/// These methods are non-virtual, so DelayedReaction's versions hide them instead of overriding
	/// them.
	/// </summary>
	public void Init() 
	{
		SpecificInit();
	}

	protected virtual void SpecificInit()
	{
		// Allow derived classes to do nothing.
	}

	public void React(MonoBehaviour monoBehaviour) 
	{
		ImmediateReaction();
	}

	protected abstract void ImmediateReaction();
}
