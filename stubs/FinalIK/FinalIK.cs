// Stand-in for Final IK (RootMotion): IK components that hold what is set on them; no solving.
using System.Collections.Generic;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public enum FullBodyBipedEffector { Body, LeftShoulder, RightShoulder, LeftThigh, RightThigh, LeftHand, RightHand, LeftFoot, RightFoot }

    [System.Serializable]
    public class IKSolver
    {
        public Vector3 IKPosition;
    }

    [System.Serializable]
    public class IKSolverAim : IKSolver
    {
        /// <summary>The aimed transform; the AimIK's own transform when the scene leaves it empty.</summary>
        public Transform transform;
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();

        /// <summary>
        /// Nothing is solved after this: the real AimIK turns its bones each frame to point
        /// solver.transform at IKPosition, which this stub never does.
        /// </summary>
        void Awake()
        {
            if (solver.transform == null) solver.transform = transform;
        }
    }

    public class HitReaction : MonoBehaviour
    {
        public Collider lastCollider;

        /// <summary>
        /// Only records and logs the hit, while Final IK's component also animates the bones in
        /// response.
        /// </summary>
        public void Hit(Collider collider, Vector3 force, Vector3 point)
        {
            lastCollider = collider;
            Debug.Log("[HitReaction] " + (collider == null ? "?" : collider.name) + " hit, force " + Fmt(force) + " at " + Fmt(point));
        }

        static string Fmt(Vector3 v)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
        }
    }

    public class InteractionObject : MonoBehaviour { }

    public class InteractionSystem : MonoBehaviour
    {
        /// <summary>The object each effector is interacting with.</summary>
        readonly Dictionary<FullBodyBipedEffector, InteractionObject> current = new Dictionary<FullBodyBipedEffector, InteractionObject>();

        public bool StartInteraction(FullBodyBipedEffector effectorType, InteractionObject interactionObject, bool interrupt)
        {
            if (interactionObject == null) return false;
            if (!interrupt && current.ContainsKey(effectorType)) return false;
            current[effectorType] = interactionObject;
            return true;
        }

        public void StopAll()
        {
            current.Clear();
        }
    }

    public class Poser : MonoBehaviour
    {
        public Transform poseRoot;
        public float weight;
    }
}
