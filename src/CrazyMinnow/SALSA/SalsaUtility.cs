/*
 * Static helpers that move a blend value, first clamped into 0–100, one fixed step toward a limit
 * or target per call, plus a position lerp for 2D eyes.
 */
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class SalsaUtility
    {
        public BlendDirection blendType;

        public enum BlendDirection
        {
            Increment,
            Decrement
        }

        /// <summary>
        /// Above rangeOfMotion the value steps down by blendSpeed with no clamp to the range;
        /// otherwise it steps in blendDirection and is clamped to 0..rangeOfMotion. For example, at
        /// speed 5, 90 with range 60 gives 85, and 58 with Increment gives 63, clamped to 60.
        /// </summary>
        public static float LerpRangeOfMotion(float currentVal, float blendSpeed, float rangeOfMotion, BlendDirection blendDirection)
        {
            var currVal = currentVal;

            currVal = ClampValue(currVal, 100);

            if (currVal > rangeOfMotion)
            {
                currVal -= blendSpeed;
            }
            else
            {
                if (blendDirection == BlendDirection.Increment)
                {
                    currVal += blendSpeed;
                }
                else
                {
                    currVal -= blendSpeed;
                }

                currVal = ClampValue(currVal, rangeOfMotion);
            }

            return currVal;
        }

        /// <summary>
        /// Steps toward targetVal by blendSpeed, then clamps to 0..targetVal, so upward steps stop
        /// at the target; for example, 28 toward 30 at speed 5 gives 33, clamped to 30.
        /// </summary>
        public static float Lerp3DEyeTracking(float currentVal, float targetVal, float blendSpeed)
        {
            var currVal = currentVal;
            
            currVal = ClampValue(currVal, 100);

            if (targetVal > currVal)
            {
                currVal += blendSpeed;
            }
            else if (targetVal < currVal)
            {
                currVal -= blendSpeed;
            }

            currVal = ClampValue(currVal, targetVal);

            return currVal;
        }

        /// <summary>
        /// Moves blendSpeed/20 of the remaining distance per call: speed 5 closes a quarter of the
        /// gap, and speeds of 20 or more arrive at once because Vector3.Lerp clamps t to 1.
        /// </summary>
        public static Vector3 Lerp2DEyeTracking(Vector3 currentPosition, Vector3 newPosition, float blendSpeed)
        {
            return Vector3.Lerp(currentPosition, newPosition, blendSpeed / 20f);
        }

        public static float ClampValue(float currentVal, float rangeOfMotion)
        {
            return Mathf.Clamp(currentVal, 0f, rangeOfMotion);
        }
    }
}
