// Plain stand-in for Unity's player loop: frames, lifecycle calls, Destroy, Invoke, coroutines, Instantiate, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        /// <summary>
        /// Each frame advances time by this fixed 1/30 s, unlike Unity, whose deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        internal const float dt = 1f / 30f;
        internal static double time;
        internal static int frame;
        internal static bool quit;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Animator> animators = new List<Animator>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeCall> invokes = new List<InvokeCall>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static AsyncOperation sceneOp;
        internal static int sceneOpIndex;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0], nextTouches = new Touch[0];
        internal static Dictionary<string, float> axes = new Dictionary<string, float>(), nextAxes = new Dictionary<string, float>();

        internal class InvokeCall { internal MonoBehaviour target; internal string method; internal double due; }

        static readonly Assembly stubs = typeof(World).Assembly;
        static readonly Dictionary<Type, MethodInfo[]> callbacks = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<Type, List<FieldInfo>> copyFields = new Dictionary<Type, List<FieldInfo>>();

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Console.WriteLine(e.ToString());
        }

        internal static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) return m;
            }
            return null;
        }

        static Action Bind(MonoBehaviour mb, MethodInfo m)
        {
            return m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour mb)
            {
                Type t = mb.GetType();
                if (!callbacks.TryGetValue(t, out var cb))
                {
                    cb = new MethodInfo[4];
                    string[] names = { "Awake", "Start", "Update", "OnDestroy" };
                    for (int i = 0; i < 4; i++)
                    {
                        var m = FindMethod(t, names[i]);
                        // Only parameterless void Awake, Start, Update and OnDestroy are looked up
                        // here. Unity also runs a Start that returns IEnumerator as a coroutine,
                        // and calls LateUpdate, FixedUpdate, OnEnable and OnDisable.
                        if (m != null && m.GetParameters().Length == 0 && m.ReturnType == typeof(void)) cb[i] = m;
                    }
                    callbacks[t] = cb;
                }
                c.cbStart = Bind(mb, cb[1]);
                c.cbUpdate = Bind(mb, cb[2]);
                c.cbDestroy = Bind(mb, cb[3]);
                behaviours.Add(mb);
                if (cb[0] != null) Call(Bind(mb, cb[0]));
            }
            c.OnWake();
        }

        internal static void Activate(GameObject go)
        {
            if (!go._active || go.destroyed || !go.inScene) return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!go.activeInHierarchy) return;
                if (!c.awoken) Wake(c);
                c.OnActivated();
            }
            foreach (var ch in go._tr.children.ToArray()) Activate(ch._go);
        }

        internal static RectTransform MakeRect(GameObject g)
        {
            if (g._tr is RectTransform r) return r;
            Transform old = g._tr;
            var rt = new RectTransform { _go = g, lp = old.lp, lr = old.lr, ls = old.ls, _parent = old._parent, children = old.children, awoken = old.awoken };
            foreach (var ch in rt.children) ch._parent = rt;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            g.components[g.components.IndexOf(old)] = rt;
            g._tr = rt;
            return rt;
        }

        internal static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneNode(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            root._tr.lp = src._tr.position;
            root._tr.lr = src._tr.rotation;
            root._tr.ls = src._tr.lossyScale;
            foreach (var p in pairs)
                foreach (var f in FieldsToCopy(p.Key.GetType())) f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
            roots.Add(root);
            Activate(root);
            return root;
        }

        static GameObject CloneNode(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(s.name, true) { layer = s.layer, _active = s._active };
            if (s._tr is RectTransform) MakeRect(g);
            g._tr.lp = s._tr.lp;
            g._tr.lr = s._tr.lr;
            g._tr.ls = s._tr.ls;
            map[s] = g;
            map[s._tr] = g._tr;
            pairs.Add(new KeyValuePair<Component, Component>(s._tr, g._tr));
            if (parent != null) { g._tr._parent = parent; parent.children.Add(g._tr); }
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n._go = g;
                g.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in s._tr.children) CloneNode(ch._go, g._tr, map, pairs);
            return g;
        }

        static List<FieldInfo> FieldsToCopy(Type type)
        {
            if (copyFields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                bool stub = t.Assembly == stubs;
                // Unity copies public fields, private fields marked SerializeField, and
                // Serializable custom classes and structs. Outside the stub assembly, this stub
                // copies only public fields, including NonSerialized ones, and skips custom class
                // and struct fields.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (stub || f.IsPublic) && Serializable(f.FieldType)) list.Add(f);
            }
            copyFields[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == stubs;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(Remap(e, map));
                return n;
            }
            return v;
        }

        internal static void Step()
        {
            keys = nextKeys; nextKeys = new HashSet<KeyCode>();
            touches = nextTouches; nextTouches = new Touch[0];
            axes = nextAxes; nextAxes = new Dictionary<string, float>();
            frame++;
            time += dt;
            if (sceneOp != null)
            {
                // A request loads synchronously on the second Step after it is made, with progress
                // 0.9 in between, whatever the scene. Unity loads in the background over as many
                // frames as it needs.
                if (sceneOp.progress < 0.9f) sceneOp.progress = 0.9f;
                else
                {
                    var op = sceneOp;
                    sceneOp = null;
                    LoadScene(sceneOpIndex);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            var snap = behaviours.ToArray();
            foreach (var b in snap)
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (b.cbStart != null) Call(b.cbStart);
                }
            foreach (var b in snap)
                if (b.started && b.cbUpdate != null && !b.destroyed && b.isActiveAndEnabled) Call(b.cbUpdate);
            if (invokes.Count > 0)
            {
                var due = invokes.FindAll(i => time >= i.due - 1e-6);
                invokes.RemoveAll(i => due.Contains(i));
                foreach (var i in due)
                {
                    if (i.target.destroyed) continue;
                    var m = FindMethod(i.target.GetType(), i.method);
                    if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called."); continue; }
                    try { m.Invoke(i.target, null); }
                    catch (Exception e) { LogException(e); }
                }
            }
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Ready()) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var a in animators.ToArray())
                if (!a.destroyed && a.isActiveAndEnabled) a.Tick(dt);
            ProcessDestroy();
            behaviours.RemoveAll(b => b.destroyed);
            animators.RemoveAll(a => a.destroyed);
            keys.Clear();
            touches = new Touch[0];
            axes.Clear();
        }

        internal static void ApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                var m = FindMethod(b.GetType(), "OnApplicationPause");
                if (m == null || m.GetParameters().Length != 1 || m.GetParameters()[0].ParameterType != typeof(bool)) continue;
                try { m.Invoke(b, new object[] { paused }); }
                catch (Exception e) { LogException(e); }
            }
        }

        internal static void ProcessDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go._tr._parent != null) go._tr._parent.children.Remove(go._tr);
                else roots.Remove(go);
                var all = new List<GameObject>();
                Gather(go, all);
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken && c.cbDestroy != null) Call(c.cbDestroy);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                if (c.awoken && c.cbDestroy != null) Call(c.cbDestroy);
                c.destroyed = true;
                c._go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go._tr.children) Gather(ch._go, all);
        }

        internal static void LoadScene(int index)
        {
            foreach (var r in roots.ToArray()) if (!r.dontDestroy) DestroyNow(r);
            // Scenes are read as text files named by build index under Assets/Scenes, unlike
            // Unity, which loads the scenes listed in its build settings.
            string path = System.IO.Path.Combine(Application.dataPath, "Scenes", index + ".txt");
            if (!System.IO.File.Exists(path)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded."); return; }
            foreach (var o in AssetText.Parse(System.IO.File.ReadAllText(path), true))
                if (o is GameObject g) Activate(g);
        }

        internal static void Reset()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            ProcessDestroy();
            roots.Clear();
            behaviours.Clear();
            animators.Clear();
            coroutines.Clear();
            invokes.Clear();
            sceneOp = null;
            time = 0;
            frame = 0;
            quit = false;
            nextKeys.Clear(); keys.Clear();
            nextTouches = new Touch[0]; touches = new Touch[0];
            nextAxes.Clear(); axes.Clear();
            AssetBundle.loaded.Clear();
            Resources.cache.Clear();
            PlayerPrefs.dir = null;
            EventSystems.PointerInput.Reset();
        }
    }
}
