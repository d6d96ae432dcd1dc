// Stand-in for Unity's Animator: parameters and a current state per layer; the animation graph is scene data, so the host or a test sets the state.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name, tag;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => name != null && (name == this.name || name.EndsWith("." + this.name));
        public bool IsTag(string tag) => tag != null && tag == this.tag;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        bool stopped;
        public float speed = 1f;

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A trigger stays set here until ResetTrigger is called, unlike Unity, where the
        /// transition that consumes a trigger clears it.
        /// </summary>
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(string name) => triggers.Remove(StringToHash(name));
        public bool GetTrigger(string name) => triggers.Contains(StringToHash(name));

        public void SetInteger(string name, int value) => values[StringToHash(name)] = value;
        public void SetBool(string name, bool value) => values[StringToHash(name)] = value;
        public int GetInteger(string name) => Get(name, 0);
        public bool GetBool(string name) => Get(name, false);
        T Get<T>(string name, T none) => values.TryGetValue(StringToHash(name), out var v) && v is T t ? t : none;

        // Host/test hook: the state the scene's graph would be in on a layer (normalizedTime counts from 0 over length seconds).
        public void SetState(string name, string tag = null, int layer = 0, float length = 1f)
        {
            states[layer] = new AnimatorStateInfo { name = name, tag = tag, length = length };
            stopped = false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => states.TryGetValue(layerIndex, out var s) ? s : default;

        public void Stop() => stopped = true;

        void Update()
        {
            if (stopped) return;
            foreach (var l in new List<int>(states.Keys))
            {
                var s = states[l];
                s.normalizedTime += Time.deltaTime * speed / (s.length > 0 ? s.length : 1f);
                states[l] = s;
            }
        }
    }
}
