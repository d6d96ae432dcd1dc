using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {

	/// <summary>
	/// Gets the root of the transform.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Gets the root of the transform.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform-root.html")]
	[CategoryAttribute(Category.Transform)]
	public class GetRoot : TransformAction {
		
		/// <summary>
		/// Store the result. 
		/// </summary>
		[TooltipAttribute("Store the result.")]
		[SharedAttribute]
		public FsmGameObject store;
		
		/// <summary>
		/// A transform with no parent is its own root, so this can store the same object the action
		/// runs on.
		/// </summary>
		public override void OnEnter() {
			base.OnEnter();
			
			store.Value = transform.root.gameObject;
		}
	}
}
