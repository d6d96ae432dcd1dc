/*
 * Exposes a source object, a blend speed and a range of motion as read-only properties, each
 * returning its own private backing field.
 */
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
	public class RandomEyesLookStatus
	{
		public UnityEngine.Object instance { get { return this._instance; } }
		                         private UnityEngine.Object _instance;
        public float blendSpeed { get { return this._blendSpeed; } }
                                  private float _blendSpeed;
        public float rangeOfMotion { get { return this._rangeOfMotion; } }
                                     private float _rangeOfMotion;
	}
}
