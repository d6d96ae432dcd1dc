// Stand-in for UnityEngine.Transform: hierarchy, sibling order and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        internal Mat L2W => _parent == null ? Mat.TRS(lp, lr, ls) : _parent.L2W * Mat.TRS(lp, lr, ls);
        public Vector3 position
        {
            get => _parent == null ? lp : _parent.L2W.Point(lp);
            set => lp = _parent == null ? value : _parent.L2W.Inverse().Point(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? lr : _parent.rotation * lr;
            set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        /// <summary>
        /// Component-wise product of local scales that ignores rotation; Unity derives lossyScale
        /// from the world matrix, so the two differ under a rotated, non-uniformly scaled parent.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            for (var t = p; t != null; t = t._parent) if (ReferenceEquals(t, this)) return;
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            if (_parent != null) EngineHost.Drop(_parent.children, this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            bool now = go.activeInHierarchy;
            if (was != now) { if (now) EngineHost.Activate(go); else EngineHost.Deactivate(go); }
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        List<Transform> Siblings()
        {
            if (_parent != null) return _parent.children;
            var roots = new List<Transform>();
            foreach (var g in EngineHost.objects) if (g.transform._parent == null && g.asset == go.asset) roots.Add(g.transform);
            return roots;
        }
        public int GetSiblingIndex() => Siblings().IndexOf(this);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            var sib = Siblings();
            EngineHost.Drop(sib, this);
            index = Mathf.Clamp(index, 0, sib.Count);
            if (_parent != null) { sib.Insert(index, this); return; }
            var objs = EngineHost.objects;
            EngineHost.Drop(objs, go);
            objs.Insert(index < sib.Count ? objs.IndexOf(sib[index].go) : objs.Count, go);
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Vector3 TransformVector(Vector3 v) => L2W.Vector(v);
        public Vector3 InverseTransformPoint(Vector3 p) => L2W.Inverse().Point(p);
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 InverseTransformVector(Vector3 v) => L2W.Inverse().Vector(v);
    }
}
