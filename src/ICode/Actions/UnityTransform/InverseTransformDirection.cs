using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Transforms a direction from world space to local space. The opposite of Transform.TransformDirection.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Transforms a direction from world space to local space. The opposite of Transform.TransformDirection.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform.InverseTransformDirection.html")]
	[CategoryAttribute(Category.Transform)]
	public class InverseTransformDirection : TransformAction {
		
		/// <summary>
		/// Direction to transform. 
		/// </summary>
		[TooltipAttribute("Direction to transform.")]
		public FsmVector3 direction;
		
		/// <summary>
		/// Store the result. 
		/// </summary>
		[TooltipAttribute("Store the result.")]
		[SharedAttribute]
		public FsmVector3 store;
		
		/// <summary>
		/// Execute the action every frame. 
		/// </summary>
		[TooltipAttribute("Execute the action every frame.")]
		public bool everyFrame;
		
		public override void OnEnter() {
			base.OnEnter();
			
			// Only rotation applies; position and scale are ignored, so length is kept. Example:
			// world (1,0,0) under a 90 degree Y rotation gives (0,0,1).
			store.Value = transform.InverseTransformDirection(direction.Value);
			
			// Otherwise the action stays active and OnUpdate refreshes store each frame.
			if(!everyFrame){
				Finish();
			}
		}
		
		public override void OnUpdate() {
			store.Value = transform.InverseTransformDirection(direction.Value);
		}
	}
}
