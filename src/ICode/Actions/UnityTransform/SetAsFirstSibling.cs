using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Move the transform to the start of the local transform list.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Move the transform to the start of the local transform list.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform.SetAsFirstSibling.html")]
	[CategoryAttribute(Category.Transform)]
	public class SetAsFirstSibling : TransformAction {
		
		public override void OnEnter() {
			base.OnEnter();
			
			// Afterwards GetSiblingIndex returns 0, and each sibling that stood before it moves up
			// by one index.
			transform.SetAsFirstSibling();
		}
	}
}
