using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Transforms a vector from world space to local space. The opposite of Transform.TransformVector. 
	/// </summary>
	[Serializable]
	[TooltipAttribute("Transforms a vector from world space to local space. The opposite of Transform.TransformVector.")]
	[HelpUrlAttribute("http://docs.unity3d.com/ScriptReference/Transform.InverseTransformVector.html")]
	[CategoryAttribute(Category.Transform)]
	public class InverseTransformVector : TransformAction {

		/// <summary>
		/// Vector to transform. 
		/// </summary>
		[TooltipAttribute("Vector to transform.")]
		public FsmVector3 vector;
		
		/// <summary>
		/// Store the result. 
		/// </summary>
		[SharedAttribute]
		[TooltipAttribute("Store the result.")]
		public FsmVector3 store;
		
		/// <summary>
		/// Execute the action every frame.
		/// </summary>
		[TooltipAttribute("Execute the action every frame.")]
		public bool everyFrame;

		public override void OnEnter() {
			base.OnEnter();
			
			// Rotation and scale apply but position does not. Example: unrotated with scale 2,
			// world (4,0,0) gives local (2,0,0) wherever the object stands.
			store.Value = transform.InverseTransformVector(vector.Value);
			
			// Otherwise OnUpdate recomputes each frame so store follows changes in scale and
			// rotation.
			if(!everyFrame){
				Finish();
			}
		}
		
		public override void OnUpdate() {
			store.Value = transform.InverseTransformVector(vector.Value);
		}
	}
}
