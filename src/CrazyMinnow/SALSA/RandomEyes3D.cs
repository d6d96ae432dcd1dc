// Stand-in for SALSA's RandomEyes3D (Crazy Minnow Studio): the eye-movement component; callers only switch it on and off.
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class RandomEyes3D : MonoBehaviour
    {
    }
}
