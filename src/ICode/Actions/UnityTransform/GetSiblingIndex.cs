/*
 * Reads, once on entering the state, where this transform sits among its parent's children and
 * writes that position into a shared integer variable for other states to read.
 */
using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Gets the sibling index.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Gets the sibling index.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform.GetSiblingIndex.html")]
	[CategoryAttribute(Category.Transform)]
	public class GetSiblingIndex : TransformAction {
		
		/// <summary>
		/// Store the result. 
		/// </summary>
		[TooltipAttribute("Store the result.")]
		[SharedAttribute]
		public FsmInt store;
		
		public override void OnEnter() {
			base.OnEnter();
			
			// The index is zero-based, so a transform listed third under its parent stores 2.
			store.Value = transform.GetSiblingIndex();
		}
	}
}
