// Stand-in for Unity's camera and physics: pinhole Camera, Ray, raycasts against box colliders, layers, Rigidbody integration, 2D colliders.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
        public bool orthographic;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float PixelsPerUnit(float depth) => Screen.height * 0.5f / (orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));

        // Screen pixels (origin bottom left) and z = distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = orthographic ? PixelsPerUnit(0) : Screen.height * 0.5f / (Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z);
            return new Vector3(Screen.width * 0.5f + p.x * k, Screen.height * 0.5f + p.y * k, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = PixelsPerUnit(position.z);
            var local = new Vector3((position.x - Screen.width * 0.5f) / k, (position.y - Screen.height * 0.5f) / k, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    public struct Ray
    {
        public Vector3 origin { get; }
        public Vector3 direction { get; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Read-only in this stub, unlike Unity, where scripts can assign Physics.gravity.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Intersect(ray, out float d) && d <= best)
                {
                    best = d; hit = true;
                    hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
                }
            }
            return hit;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "AniPlayer" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public class Collider : Component
    {
        /// <summary>
        /// Base colliders never report a hit, so in this stub Raycast can only hit a BoxCollider;
        /// Unity's other collider shapes are not modelled.
        /// </summary>
        internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;

        // Slab test in the collider's local space; the ray parameter stays the world distance. Rays starting inside miss, as in Unity.
        internal override bool Intersect(Ray ray, out float distance)
        {
            var o = transform.InverseTransformPoint(ray.origin);
            var d = transform.InverseTransformVector(ray.direction);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - size[i] * 0.5f, hi = center[i] + size[i] * 0.5f;
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return false; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmin > tmax || tmin < 0) return false;
            distance = tmin;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }
    public class BoxCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
        Vector3 force;

        // A force acting over the next physics step (ForceMode.Force, mass 1). Unity's falloff: full force at the centre, none beyond the radius; upwardsModifier lowers the centre for the direction.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
            var p = transform.position;
            float dist = Vector3.Distance(p, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            var dir = (p - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            float f = explosionRadius > 0 ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
            if (!isKinematic) force += dir * f;
        }

        void FixedUpdate()
        {
            float dt = Time.deltaTime;
            if (isKinematic) { force = velocity = Vector3.zero; return; }   // a kinematic body keeps no velocity, as in Unity
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            force = Vector3.zero;
            // Motion is plain integration with no collision response, unlike Unity, where other
            // colliders stop or deflect the body.
            transform.position += velocity * dt;
        }
    }
}
