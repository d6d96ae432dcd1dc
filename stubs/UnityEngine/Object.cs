// Stand-in for Unity's object model: Object (fake-null, Destroy, Instantiate, Find), Component, Behaviour, ScriptableObject, TextAsset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string _name = "";

        /// <summary>
        /// Reading or setting the name keeps working after the object is destroyed, whereas Unity
        /// throws a MissingReferenceException for both.
        /// </summary>
        public string name
        {
            get => this is Component c ? (c.go != null ? c.go.name : "") : _name;
            set { if (this is Component c) { if (c.go != null) c.go.name = value; } else _name = value ?? ""; }
        }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        internal Object CloneObject()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            return o;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.pendingDestroy.Add((obj, Time.timeAsDouble + t)); }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, null, null, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, position, rotation, null, true);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Found(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T)).Cast<T>().ToArray();
        static IEnumerable<Object> Found(Type type)
        {
            foreach (var g in EngineHost.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledCalled;
        internal virtual bool isOn => true;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        /// <summary>
        /// A tag that is not defined simply compares as false here, while Unity reports an error
        /// for it.
        /// </summary>
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal override bool isOn => _enabled;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (go != null && !destroyed && go.activeInHierarchy) EngineHost.Enable(this, value);
            }
        }
        internal void SetEnabledRaw(bool value) => _enabled = value;
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.FillSerialized(o);
            Msg.Send(o, "Awake");
            Msg.Send(o, "OnEnable");
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() => text;
    }
}
