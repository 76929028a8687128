// Plain stand-in for Unity's serialized assets: reads the team's asset text format into GameObjects, Sprites and AudioClips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class AssetText
    {
        static Dictionary<string, Type> types;
        static bool triedGame;
        static readonly Regex memberSplit = new Regex(",(?=[A-Za-z_][A-Za-z0-9_]*=)");

        class Setting { internal Component c; internal string key, value; internal GameObject root; }

        internal static List<Object> Parse(string text, bool inScene)
        {
            var result = new List<Object>();
            var stack = new List<GameObject>();
            var settings = new List<Setting>();
            foreach (var raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r', ' ', '\t');
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body[0] == '#') continue;
                int depth = (line.Length - body.Length) / 2;
                if (depth > 0)
                {
                    if (depth > stack.Count) { Debug.LogError("Asset text: bad indent: " + body); continue; }
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(Node(body, stack[depth - 1]._tr, stack[0], inScene, settings));
                    continue;
                }
                int sp = body.IndexOf(' ');
                string kind = sp < 0 ? body : body.Substring(0, sp);
                string rest = sp < 0 ? "" : body.Substring(sp + 1).Trim();
                if (kind == "GameObject")
                {
                    stack.Clear();
                    stack.Add(Node(rest, null, null, inScene, settings));
                    result.Add(stack[0]);
                }
                else if (kind == "Sprite") result.Add(new Sprite { name = rest });
                else if (kind == "TextAsset") result.Add(new TextAsset { name = rest, text = "" });
                else if (kind == "AudioClip")
                {
                    var clip = new AudioClip();
                    int ls = rest.LastIndexOf(' ');
                    if (ls > 0 && float.TryParse(rest.Substring(ls + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float len))
                    {
                        clip.length = len;
                        rest = rest.Substring(0, ls);
                    }
                    clip.name = rest;
                    result.Add(clip);
                }
                else Debug.LogError("Asset text: unknown line: " + body);
            }
            foreach (var s in settings) Apply(s);
            return result;
        }

        static GameObject Node(string spec, Transform parent, GameObject root, bool inScene, List<Setting> settings)
        {
            string[] tok = spec.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var go = new GameObject(tok[0], inScene);
            if (parent != null) { go._tr._parent = parent; parent.children.Add(go._tr); }
            else if (inScene) World.roots.Add(go);
            root = root ?? go;
            Vector3? pos = null;
            for (int i = 1; i < tok.Length; i++)
            {
                string t = tok[i];
                if (t[0] == '@') { float[] n = Floats(t.Substring(1)); pos = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); continue; }
                if (t == "inactive") { go._active = false; continue; }
                if (t.StartsWith("layer=")) { go.layer = LayerMask.NameToLayer(t.Substring(6)); continue; }
                int p = t.IndexOf('(');
                string tn = p < 0 ? t : t.Substring(0, p);
                Type ct = FindType(tn);
                if (ct == null) { Debug.LogError("Asset text: unknown component " + tn); continue; }
                Component c;
                if (ct == typeof(RectTransform)) c = World.MakeRect(go);
                else if (ct == typeof(Transform)) c = go._tr;
                else
                {
                    c = (Component)Activator.CreateInstance(ct, true);
                    c._go = go;
                    go.components.Add(c);
                    c.OnAdded();
                }
                if (p < 0) continue;
                foreach (var m in memberSplit.Split(t.Substring(p + 1, t.Length - p - 2)))
                {
                    int e = m.IndexOf('=');
                    if (e > 0) settings.Add(new Setting { c = c, key = m.Substring(0, e), value = m.Substring(e + 1), root = root });
                }
            }
            if (pos.HasValue) go._tr.lp = pos.Value;
            return go;
        }

        static void Apply(Setting s)
        {
            if (s.c is Animator an && (s.key == "states" || s.key == "triggers")) { an.SetData(s.key, s.value); return; }
            Type ct = s.c.GetType();
            FieldInfo f = ct.GetField(s.key, BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo p = f == null ? ct.GetProperty(s.key, BindingFlags.Public | BindingFlags.Instance) : null;
            if (f == null && (p == null || !p.CanWrite)) { Debug.LogError("Asset text: " + ct.Name + " has no member " + s.key); return; }
            try
            {
                object v = Convert(s.value, f != null ? f.FieldType : p.PropertyType, s.root);
                if (f != null) f.SetValue(s.c, v); else p.SetValue(s.c, v);
            }
            catch (Exception e) { Debug.LogError("Asset text: " + ct.Name + "." + s.key + "=" + s.value + ": " + e.Message); }
        }

        static float[] Floats(string s)
        {
            return Array.ConvertAll(s.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
        }

        static Transform PathOf(GameObject root, string path)
        {
            Transform t = path == "." ? root._tr : root._tr.Find(path);
            if (t == null) Debug.LogError("Asset text: no node " + path + " under " + root.name);
            return t;
        }

        static object Convert(string s, Type t, GameObject root)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(bool)) return s == "true";
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t.IsPrimitive) return System.Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2)) { var n = Floats(s); return new Vector2(n[0], n[1]); }
            if (t == typeof(Vector3)) { var n = Floats(s); return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); }
            if (t == typeof(Vector4)) { var n = Floats(s); return new Vector4(n[0], n[1], n[2], n[3]); }
            if (t == typeof(Color)) { var n = Floats(s); return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1); }
            if (t == typeof(Quaternion)) { var n = Floats(s); return new Quaternion(n[0], n[1], n[2], n[3]); }
            if (t == typeof(GameObject)) return PathOf(root, s)?.gameObject;
            if (typeof(Component).IsAssignableFrom(t))
            {
                Transform tr = PathOf(root, s);
                return tr == null ? null : t.IsInstanceOfType(tr) ? tr : tr._go.GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                // Any other Object type gets a new empty object that only carries the name, unlike
                // Unity, which restores the reference to the serialized asset itself.
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = s;
                return o;
            }
            if (t.IsArray)
            {
                string[] parts = s.Split('|');
                var arr = Array.CreateInstance(t.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(parts[i], t.GetElementType(), root), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var part in s.Split('|')) list.Add(Convert(part, t.GetGenericArguments()[0], root));
                return list;
            }
            return s;
        }

        static Type FindType(string name)
        {
            if (types == null) BuildTypes();
            if (!types.TryGetValue(name, out Type t) && !triedGame)
            {
                triedGame = true;
                try { AssemblyLoadContext.GetLoadContext(typeof(AssetText).Assembly).LoadFromAssemblyName(new AssemblyName("Game")); }
                catch (Exception) { }
                BuildTypes();
                types.TryGetValue(name, out t);
            }
            return t;
        }

        static void BuildTypes()
        {
            types = new Dictionary<string, Type>();
            var asms = new List<Assembly> { typeof(AssetText).Assembly };
            foreach (var a in AssemblyLoadContext.GetLoadContext(typeof(AssetText).Assembly).Assemblies) if (!asms.Contains(a)) asms.Add(a);
            foreach (var a in asms)
            {
                Type[] all;
                try { all = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (var t in all)
                    if (t != null && !t.IsAbstract && typeof(Component).IsAssignableFrom(t) && !types.ContainsKey(t.Name)) types[t.Name] = t;
            }
        }
    }
}
