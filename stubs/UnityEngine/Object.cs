// Plain stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { DontSave = 52 }

    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return World.Clone(go, null) as T;
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                World.Clone(c.gameObject, map);
                return (T)map[c];
            }
            // Any other Object comes back as a shallow field copy that keeps the original's name,
            // while Unity's copy has "(Clone)" appended to its name.
            return (T)original.MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj != null) World.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.dontDestroy = true;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        internal bool awoken, started;
        internal Action cbStart, cbUpdate, cbDestroy;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }

        internal virtual void OnAdded() { }
        internal virtual void OnWake() { }
        internal virtual void OnActivated() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isActiveAndEnabled { get { return _enabled && _go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            World.invokes.Add(new World.InvokeCall { target = this, method = methodName, due = World.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            World.coroutines.Add(co);
            co.Advance();
            return co;
        }

        // Unity's string overload only stops coroutines started by name; the stand-in starts none that way.
        public void StopCoroutine(string methodName) { }

        public void StopCoroutine(Coroutine routine) { routine.done = true; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal double resumeAt;
        internal int yieldFrame;

        internal bool Ready()
        {
            if (wait is WaitForSeconds) return World.time >= resumeAt - 1e-6;
            if (wait is AsyncOperation op) return op.isDone;
            if (wait is Coroutine c) return c.done;
            return World.frame > yieldFrame;
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { World.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator inner) { stack.Push(inner); continue; }
                wait = cur;
                yieldFrame = World.frame;
                if (cur is WaitForSeconds w) resumeAt = World.time + w.seconds;
                return;
            }
        }
    }
}
