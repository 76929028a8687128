// Plain stand-in for Unity's GameObject, Transform and RectTransform (hierarchy and transform math).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform _tr;
        internal bool _active = true, inScene, dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true)
        {
            World.roots.Add(this);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            _tr = new Transform { _go = this };
            components.Add(_tr);
        }

        public Transform transform { get { return _tr; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _tr; t != null; t = t._parent) if (!t._go._active) return false;
                return true;
            }
        }

        /// <summary>
        /// Deactivating calls nothing on the object's components, unlike Unity, which calls
        /// OnDisable on its enabled scripts; only a switch to active in the hierarchy reaches
        /// World.Activate.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            if (!was && activeInHierarchy) World.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c;
            if (type == typeof(RectTransform)) c = World.MakeRect(this);
            else
            {
                c = (Component)Activator.CreateInstance(type, true);
                c._go = this;
                components.Add(c);
                c.OnAdded();
                if (inScene && activeInHierarchy) { World.Wake(c); c.OnActivated(); }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list, true);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool self)
        {
            if (self ? !go.activeInHierarchy : !go._active) return;
            foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var ch in go._tr.children) Collect(ch._go, list, false);
        }

        public static GameObject Find(string name)
        {
            bool path = name.Contains("/");
            foreach (var r in World.roots.ToArray())
            {
                if (r.destroyed || !r._active) continue;
                if (path)
                {
                    string[] p = name.TrimStart('/').Split(new[] { '/' }, 2);
                    if (r.name != p[0]) continue;
                    Transform t = p.Length > 1 ? r._tr.Find(p[1]) : r._tr;
                    if (t != null && t._go.activeInHierarchy) return t._go;
                }
                else
                {
                    GameObject g = FindActive(r, name);
                    if (g != null) return g;
                }
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go._active) return null;
            if (go.name == name) return go;
            foreach (var ch in go._tr.children)
            {
                GameObject g = FindActive(ch._go, name);
                if (g != null) return g;
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return _parent == null ? lp : _parent.TransformPoint(lp); }
            set { lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? lr : _parent.rotation * lr; }
            set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        internal Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = lp + lr * Vector3.Scale(ls, p);
            return _parent == null ? r : _parent.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - lp);
            return new Vector3(Inv(ls.x) * v.x, Inv(ls.y) * v.y, Inv(ls.z) * v.z);
        }

        static float Inv(float s) { return s == 0 ? 0 : 1 / s; }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public void SetAsLastSibling()
        {
            if (_parent != null) { _parent.children.Remove(this); _parent.children.Add(this); }
            else if (World.roots.Remove(_go)) World.roots.Add(_go);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = _go.activeInHierarchy;
            Attach(p);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ws.x * Inv(s.x), ws.y * Inv(s.y), ws.z * Inv(s.z));
            }
            if (!was && _go.activeInHierarchy && _go.inScene) World.Activate(_go);
        }

        internal void Attach(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            else World.roots.Remove(_go);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (_go.inScene && !_go.destroyed) World.roots.Add(_go);
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children) if (c._go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// No anchors are modelled: anchoredPosition is simply the local x and y, and offsetMax is
        /// measured from it with sizeDelta taken as the whole rect size. In Unity both are relative
        /// to the anchors, so the two agree only when both anchors sit at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }
    }
}
