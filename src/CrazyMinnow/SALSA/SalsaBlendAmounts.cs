/*
 * Serializable amounts for the small, medium and large mouth shapes, each starting at zero.
 */
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    [Serializable]
    public class SalsaBlendAmounts
    {
        public float saySmall = 0.0f;
        public float sayMedium = 0.0f;
        public float sayLarge = 0.0f;
    }
}
