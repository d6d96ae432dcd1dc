/*
 * Serializable holder for five float blend amounts, one for each look direction plus blink, all
 * starting at zero.
 */
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    [Serializable]
    public class RandomEyesBlendAmounts
    {
        public float lookUp = 0.0f;
        public float lookDown = 0.0f;
        public float lookLeft = 0.0f;
        public float lookRight = 0.0f;
        public float blink = 0.0f;
    }
}
