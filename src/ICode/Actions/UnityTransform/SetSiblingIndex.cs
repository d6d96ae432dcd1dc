/*
 * Moves this transform to a new position among its parent's children once, on entering the state,
 * taking the target position from an integer variable.
 */
using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Sets the sibling index.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Gets the sibling index.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform.SetSiblingIndex.html")]
	[CategoryAttribute(Category.Transform)]
	public class SetSiblingIndex : TransformAction {
		
		/// <summary>
		/// Index to set. 
		/// </summary>
		[TooltipAttribute("Index to set.")]
		public FsmInt index;
		
		public override void OnEnter() {
			base.OnEnter();
			
			// The other siblings shift to make room; an index of 0 puts this transform first.
			transform.SetSiblingIndex(index.Value);
		}
	}
}
