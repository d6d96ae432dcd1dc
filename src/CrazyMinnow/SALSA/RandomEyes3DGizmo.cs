/*
 * Draws the gizmo icon named RandomEyesGizmo at this object's position in the Scene view whenever
 * showGizmo is true.
 */
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class RandomEyes3DGizmo : MonoBehaviour
    {
        public static RandomEyes3DGizmo instance;
        public bool showGizmo = true;

        void OnDrawGizmos()
        {
            if (showGizmo)
            {
                Gizmos.DrawIcon(transform.position, "RandomEyesGizmo");
            }
        }
    }
}
