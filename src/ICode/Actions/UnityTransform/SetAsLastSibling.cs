using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Move the transform to the end of the local transform list.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Move the transform to the end of the local transform list.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform.SetAsLastSibling.html")]
	[CategoryAttribute(Category.Transform)]
	public class SetAsLastSibling : TransformAction {
		
		public override void OnEnter() {
			base.OnEnter();
			
			// Afterwards the index is childCount minus 1, and siblings that stood after it move
			// down by one.
			transform.SetAsLastSibling();
		}
	}
}
