using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Transforms position from world space to local space.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Transforms position from world space to local space.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform.InverseTransformPoint.html")]
	[CategoryAttribute(Category.Transform)]
	public class InverseTransformPoint : TransformAction {
		
		/// <summary>
		/// Position to transform. 
		/// </summary>
		[TooltipAttribute("Position to transform.")]
		public FsmVector3 position;
		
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
			
			// Position, rotation and scale all apply. Example: an unparented transform at
			// (10,0,0), unrotated, scale 2, turns world (14,0,0) into local (2,0,0).
			store.Value = transform.InverseTransformPoint(position.Value);
			
			// Otherwise OnUpdate recomputes each frame, following moves of the transform or the
			// point.
			if(!everyFrame){
				Finish();
			}
		}
		
		public override void OnUpdate() {
			store.Value = transform.InverseTransformPoint(position.Value);
		}
	}
}
