// Stand-in for UnityEngine.MonoBehaviour with coroutines (YieldInstruction, WaitForSeconds, Coroutine) and Invoke timers on engine time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }


    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double waitUntil = double.MinValue;
        internal object waitFor;
        internal int frame;
        internal string method;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCo(routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Msg.Find(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return StartCo((IEnumerator)Msg.Call(this, m, null), methodName);
        }
        Coroutine StartCo(IEnumerator routine, string method = null)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, frame = EngineHost.frameCount, method = method };
            co.stack.Push(routine);
            EngineHost.coroutines.Add(co);
            EngineHost.Advance(co);
            return co;
        }
        public void StopAllCoroutines() => Stop(c => true);
        // As in Unity, stops only the coroutines started by this name.
        public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
        internal void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in EngineHost.coroutines)
                if (ReferenceEquals(c.owner, this) && which(c)) c.done = true;
            EngineHost.coroutines.RemoveAll(c => c.done);
        }

        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1);
        /// <summary>
        /// No check is made on repeatRate here. Unity throws for a repeat rate at or below a tiny
        /// positive limit, which includes zero and negative rates.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate);
        void AddInvoke(string methodName, float time, float repeat)
        {
            EngineHost.invokes.Add(new EngineHost.Inv { target = this, name = methodName, due = Time.timeAsDouble + time, repeat = repeat });
        }
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.name == methodName);
        public bool IsInvoking(string methodName) => EngineHost.invokes.Exists(i => ReferenceEquals(i.target, this) && i.name == methodName);
    }

    // Finds and calls Unity messages by name (any visibility, class and bases), caching the lookup per type.
    internal static class Msg
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == args) { m = mi; break; }
            return cache[key] = m;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); return null; }
        }

        // Calls name() on target if declared; returns the result (null if absent).
        internal static object Send(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            return m == null ? null : Call(target, m, null);
        }

        // SendMessage semantics on one component: one-argument method, else parameterless one.
        internal static bool SendOne(Component c, string name, object value)
        {
            var m1 = Find(c.GetType(), name, 1);
            if (m1 != null && (value == null ? !m1.GetParameters()[0].ParameterType.IsValueType : m1.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Call(c, m1, new[] { value });
                return true;
            }
            var m0 = Find(c.GetType(), name, 0);
            if (m0 == null) return false;
            Call(c, m0, null);
            return true;
        }

        internal static bool SendAll(GameObject g, string name, object value)
        {
            bool any = false;
            foreach (var c in g.comps.ToArray())
                if (!c.destroyed) any |= SendOne(c, name, value);
            return any;
        }
    }
}
