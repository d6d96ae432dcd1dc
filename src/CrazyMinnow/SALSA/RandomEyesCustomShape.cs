/*
 * Serializable settings for one custom blend shape: its index and name, a range of motion held to
 * 0–100, a blend speed, the current value and on/off flags; the status subclass adds a reference
 * to a source object.
 */
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    [Serializable]
    public class RandomEyesCustomShape
    {
        public int shapeIndex;
        [Range(0, 100f)] public float rangeOfMotion = 100f;
        public string shapeName = "";
        public float blendSpeed = 5f;
        public float shapeValue = 0.0f;
        public bool overrideOn = false;
        public bool notRandom = false;
        public bool isOn = false;

    }

    public class RandomEyesCustomShapeStatus : RandomEyesCustomShape
    {
        public UnityEngine.Object instance { get; set; }
    }
}
