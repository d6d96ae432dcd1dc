/*
 * Holds a list of reaction assets, initializing them at Start and triggering all of them in array
 * order on React.
 */
using UnityEngine;

public class ReactionCollection : MonoBehaviour 
{
	public Reaction[] reactions = new Reaction[0];
	
	void Start() 
	{
		for (int i = 0; i < reactions.Length; i++) 
		{
			// The cast matters because DelayedReaction hides Init and React. Calling them through
			// Reaction would skip building the wait and skip the delay.
			DelayedReaction delayedReaction = reactions[i] as DelayedReaction;
			if (delayedReaction) 
			{
				delayedReaction.Init();
			} 
			else 
			{
				reactions[i].Init();
			}
		}
	}

	public void React() 
	{
		for (int i = 0; i < reactions.Length; i++) 
		{
			DelayedReaction delayedReaction = reactions[i] as DelayedReaction;
			if (delayedReaction) {
				// Every delayed reaction's coroutine runs on this component, so their delays all
				// start together instead of one after another.
				delayedReaction.React(this);
			} else {
				reactions[i].React(this);
			}
		}
	}
}
