/*
 * Serializable description of one blend shape: its name, index, range of motion and blend speed (5
 * by default).
 */
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    [Serializable]
    public class Shape
    {
        public string name = "";
        public int index;
        public float rangeOfMotion;
        public float blendSpeed = 5f;
    }
}
