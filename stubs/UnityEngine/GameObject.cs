// Stand-in for UnityEngine.GameObject: components, activation, tags, lookup and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, asset, keep;
        readonly Transform tr;

        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and reports
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => tr;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            asset = isAsset;
            tr = new Transform { go = this };
            comps.Add(tr);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = tr; ; t = t._parent)
                {
                    if (!t.go.active) return false;
                    if (t._parent == null) return !t.go.asset;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) { if (value) EngineHost.Activate(this); else EngineHost.Deactivate(this); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return tr;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!rc.type.IsAbstract && GetComponent(rc.type) == null) AddComponent(rc.type);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            comps.Add(c);
            EngineHost.FillSerialized(c);
            if (activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (!c.destroyed && c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => InTree<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InTree<T>(includeInactive).ToArray();
        // As in Unity, inactive objects, the one it is called on among them, are searched only with includeInactive.
        IEnumerable<T> InTree<T>(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
                foreach (var c in comps.ToArray()) if (!c.destroyed && c is T t) yield return t;
            foreach (var ch in tr.children.ToArray())
                foreach (var t in ch.go.InTree<T>(includeInactive)) yield return t;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t._parent)
                if (t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split('/');
                foreach (var g in EngineHost.objects.ToArray())
                {
                    if (g.name != parts[0] || (rooted && g.tr._parent != null) || !g.activeInHierarchy) continue;
                    var t = g.tr.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
                return null;
            }
            return EngineHost.objects.ToArray().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// A tag that is not defined gives null here, and an empty array below, unlike Unity, which
        /// throws for a tag missing from the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.ToArray().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            if (!Msg.SendAll(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var g in Tree(this).ToArray()) if (g.activeInHierarchy) any |= Msg.SendAll(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var ch in g.tr.children.ToArray())
                foreach (var d in Tree(ch.go)) yield return d;
        }
    }
}
