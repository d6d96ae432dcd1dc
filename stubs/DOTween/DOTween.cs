// Stand-in for DOTween (Demigiant): transform tweens that run on engine time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    internal static class _NamespaceAnchor { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here, while DOTween defines many more, such as OutElastic or
    /// InOutBounce.
    /// </summary>
    public enum Ease { Linear, InOutSine, InQuad, OutQuad, OutBack }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }
    public enum RotateMode { LocalAxisAdd }

    public abstract class Tween
    {
        internal Component target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, completed, killed;
        internal TweenCallback onComplete;
        internal Func<Action<float>> startup;   // captures the start values when the tween starts (after its delay)
        Action<float> apply;

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            float p = duration > 0f ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            if (apply == null) apply = startup();
            apply(Eval(ease, p));
            if (p >= 1f) Complete();
        }

        internal void Complete()
        {
            if (completed || killed) return;
            if (apply == null) apply = startup();
            apply(1f);
            completed = true;
            playing = false;
            if (autoKill) TweenRunner.Kill(this);
            if (onComplete != null) onComplete();
        }

        static float Eval(Ease e, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (1f - MathF.Cos(MathF.PI * t)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return t * (2f - t);   // OutQuad, DOTween's default
            }
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        internal Sequence() { ease = Ease.Linear; }
    }

    internal static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();
        /// <summary>
        /// This generator is seeded with 1 and reseeded on each engine reset, so shakes repeat
        /// exactly from run to run, unlike DOTween, which draws from Unity's shared random state.
        /// </summary>
        internal static System.Random rng = new System.Random(1);

        static TweenRunner()
        {
            EngineHost.OnFrame += Tick;
            EngineHost.OnReset += () => { tweens.Clear(); rng = new System.Random(1); };
        }

        internal static T Add<T>(T t, Component target, float duration, Func<Action<float>> startup) where T : Tween
        {
            t.target = target;
            t.duration = duration;
            t.startup = startup;
            tweens.Add(t);
            return t;
        }

        internal static void Kill(Tween t)
        {
            t.killed = true;
            t.playing = false;
            tweens.Remove(t);
        }

        static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) Kill(t);    // destroyed target
                else if (t.playing) t.Advance(dt);
            }
        }

        internal static int KillTarget(Component target)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                Kill(t);
                n++;
            }
            return n;
        }

        internal static float F(float a, float b, float t, bool snap = false)
        {
            float v = t == 1f ? b : a + (b - a) * t;
            return snap ? MathF.Round(v) : v;
        }

        internal static Vector3 V(Vector3 a, Vector3 b, float t, bool snap = false)
        {
            return new Vector3(F(a.x, b.x, t, snap), F(a.y, b.y, t, snap), F(a.z, b.z, t, snap));
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Transform t, float duration, Func<Action<float>> startup)
        {
            return TweenRunner.Add(new Tweener(), t, duration, startup);
        }

        public static int DOKill(this Component target)
        {
            return TweenRunner.KillTarget(target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () =>
            {
                var s = target.position;
                return p => target.position = TweenRunner.V(s, endValue, p, snapping);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () =>
            {
                float s = target.position.y;
                return p =>
                {
                    var v = target.position;
                    target.position = new Vector3(v.x, TweenRunner.F(s, endValue, p, snapping), v.z);
                };
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () =>
            {
                var s = target.localPosition;
                return p => target.localPosition = TweenRunner.V(s, endValue, p, snapping);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                var s = target.localScale;
                return p => target.localScale = TweenRunner.V(s, endValue, p);
            });
        }

        /// <summary>LocalAxisAdd: turns by endValue (Euler degrees) about the local axes.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return To(target, duration, () =>
            {
                var s = target.localRotation;
                return p => target.localRotation = s * Quaternion.Euler(endValue * p);
            });
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return To(target, duration, () =>
            {
                var s = target.localScale;
                int n = Math.Max(2, (int)(vibrato * duration));
                var pts = new Vector3[n + 1];   // offsets at the ends of the n shake segments; the last is zero
                // Here randomness scales each axis of a shake point by up to randomness/180 either
                // way, whereas DOTween uses it as an angle by which it turns the shake direction.
                float r = randomness / 180f;
                for (int i = 0; i < n; i++)
                {
                    float a = strength * (fadeOut ? 1f - (float)i / n : 1f) * (i % 2 == 0 ? 1f : -1f);
                    pts[i] = new Vector3(a * Jitter(r), a * Jitter(r), a * Jitter(r));
                }
                pts[n] = new Vector3(0f, 0f, 0f);
                return p =>
                {
                    float k = p * n;
                    int i = Math.Min(n - 1, (int)k);
                    var from = i == 0 ? new Vector3(0f, 0f, 0f) : pts[i - 1];
                    var o = TweenRunner.V(from, pts[i], p >= 1f ? 1f : k - i);
                    if (p >= 1f) o = pts[n];
                    target.localScale = new Vector3(s.x + o.x, s.y + o.y, s.z + o.z);
                };
            });
        }

        static float Jitter(float r)
        {
            return 1f + r * (float)(TweenRunner.rng.NextDouble() * 2.0 - 1.0);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            return TweenRunner.Add(new Sequence(), target, duration, () =>
            {
                var s = target.position;
                return p =>
                {
                    var v = TweenRunner.V(s, endValue, p);
                    float k = p * jumps, f = p >= 1f ? 0f : k - MathF.Floor(k);
                    float y = v.y + 4f * jumpPower * f * (1f - f);
                    target.position = new Vector3(v.x, y, v.z);
                };
            });
        }

        /// <summary>A Catmull-Rom curve from the current position through the waypoints, at even speed along its chords.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored here. DOTween uses
            // resolution to subdivide each curve segment when it measures the path, and uses the
            // colour only for editor gizmos.
            return To(target, duration, () =>
            {
                var pts = new List<Vector3> { target.position };
                pts.AddRange(path);
                var len = new float[pts.Count];     // distance along the path at each waypoint
                for (int i = 1; i < pts.Count; i++)
                    len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                return p => target.position = PathPoint(pts, len, p);
            });
        }

        static Vector3 PathPoint(List<Vector3> pts, float[] len, float p)
        {
            int last = pts.Count - 1;
            if (p >= 1f || last == 0) return pts[last];
            float d = Math.Max(0f, p) * len[last];
            int i = 0;
            while (i < last - 1 && len[i + 1] <= d) i++;
            float seg = len[i + 1] - len[i];
            float u = seg > 0f ? (d - len[i]) / seg : 0f;
            Vector3 p0 = pts[Math.Max(0, i - 1)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(last, i + 2)];
            return new Vector3(Cr(p0.x, p1.x, p2.x, p3.x, u), Cr(p0.y, p1.y, p2.y, p3.y, u), Cr(p0.z, p1.z, p2.z, p3.z, u));
        }

        static float Cr(float a, float b, float c, float d, float t)
        {
            return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t * t + (3f * b - a - 3f * c + d) * t * t * t);
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.killed && !t.completed) t.playing = true;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetAutoKill<T>(this T t) where T : Tween { t.autoKill = true; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
