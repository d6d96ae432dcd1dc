using UnityEngine;
using System;
using ICode;

namespace ICode.Actions.UnityTransform {
	
	/// <summary>
	/// Moves the transform in the direction and distance of translation.
	/// </summary>
	[Serializable]
	[TooltipAttribute("Moves the transform in the direction and distance of translation.")]
	[HelpUrlAttribute("")]
	[CategoryAttribute(Category.Transform)]
	public class Translate : TransformAction {
		
		/// <summary>
		/// Translation  
		/// </summary>
		[TooltipAttribute("Translation")]
		public FsmVector3 translation;
		
		[TooltipAttribute("The coordinate space in which to operate.")]
		public Space space;
		
		/// <summary>
		/// Use this to make your game frame rate independent. 
		/// </summary>
		[TooltipAttribute("Use this to make your game frame rate independent.")]
		public FsmBool deltaTime;
		
		/// <summary>
		/// Only OnUpdate moves the object and Finish is never called, so it moves every update.
		/// </summary>
		public override void OnUpdate() {
			if(deltaTime.Value){
				// Translation becomes units per second: (0,0,2) at 0.02 s per frame moves 0.04.
				transform.Translate(translation.Value * Time.deltaTime, space);
			}else{
				transform.Translate(translation.Value, space);
			}
		}
	}
}
