// Plain stand-in for Unity's audio, particles, rendering, camera, physics and canvas components (no sound, no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, panStereo, reverbZoneMix = 1, minDistance = 1, maxDistance = 500;
        public int priority = 128;
        public bool loop;
        public AudioRolloffMode rolloffMode;
        bool playing;
        double startTime;

        /// <summary>
        /// No sound is played. Play only records World.time, and isPlaying compares the current
        /// time with that start plus the clip length divided by |pitch|, where a pitch of 0 counts
        /// as 1. For example, a 2 s clip at pitch 2 reads as playing for 1 s unless loop is set.
        /// </summary>
        public void Play() { playing = true; startTime = World.time; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || World.time < startTime + clip.length / Math.Abs(pitch == 0 ? 1 : pitch)); }
        }
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 1f;
        bool playing;
        double startTime;

        internal override void OnActivated() { Play(); }
        public void Play() { playing = true; startTime = World.time; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Unlike Unity, isStopped ignores particle lifetimes: a non-looping system counts as
        /// stopped as soon as duration seconds have passed since Play.
        /// </summary>
        public bool isStopped { get { return !playing || (!loop && World.time >= startTime + duration); } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal static readonly List<string> names = new List<string>();

        /// <summary>
        /// Never returns null, even for a name that matches no shader, unlike Unity, whose
        /// Shader.Find gives null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) { id = names.Count; names.Add(name); ids[name] = id; }
            return id;
        }
    }

    public class Material : Object
    {
        internal Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner;
        public Material(Shader shader) { name = shader.name; }
        internal Material() { }

        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetFloat(int nameID, float value) { props[Shader.names[nameID]] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out object v) ? (float)v : 0f; }
        public Vector4 GetVector(string name) { return props.TryGetValue(name, out object v) ? (Vector4)v : new Vector4(0, 0, 0, 0); }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;

        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.owner != this)
                    sharedMaterial = new Material { name = sharedMaterial == null ? "Default-Material (Instance)" : sharedMaterial.name + " (Instance)", props = sharedMaterial == null ? new Dictionary<string, object>() : new Dictionary<string, object>(sharedMaterial.props), owner = this };
                return sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        const float nearClipPlane = 0.3f;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var d = new Vector3((pos.x / Screen.width * 2 - 1) * t * Screen.width / Screen.height, (pos.y / Screen.height * 2 - 1) * t, 1);
            Quaternion r = transform.rotation;
            return new Ray(transform.position + r * (d * nearClipPlane), r * d);
        }

        internal Vector2 WorldToScreen(Vector3 w)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2((p.x / (p.z * t * Screen.width / Screen.height) + 1) * 0.5f * Screen.width, (p.y / (p.z * t) + 1) * 0.5f * Screen.height);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>
        /// Only BoxColliders are tested here, unlike Unity, which tests every collider type. A ray
        /// that starts inside a box hits it at distance 0, where Unity's Raycast does not report a
        /// collider the ray starts inside.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            var boxes = new List<BoxCollider>();
            foreach (var r in World.roots) boxes.AddRange(r.GetComponentsInChildren<BoxCollider>());
            foreach (var b in boxes)
            {
                if (!b.enabled || !b.gameObject.activeInHierarchy || (layerMask & (1 << b.gameObject.layer)) == 0) continue;
                Transform t = b.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
                Vector3 min = b.center - b.size * 0.5f, max = b.center + b.size * 0.5f;
                float near = 0, far = best;
                if (Slab(o.x, d.x, min.x, max.x, ref near, ref far) && Slab(o.y, d.y, min.y, max.y, ref near, ref far) && Slab(o.z, d.z, min.z, max.z, ref near, ref far))
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = b, distance = near, point = ray.origin + ray.direction * near };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { float x = a; a = b; b = x; }
            if (a > near) near = a;
            if (b < far) far = b;
            return near <= far;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only these three fixed names are known here; Unity reads the project's layer settings
        /// instead.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "UI": return 5;
                case "ChestBox": return 8;
                default: return -1;
            }
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        /// <summary>
        /// Empty body: no torque is applied and angularVelocity is left unchanged, unlike Unity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;

        internal override void OnAdded()
        {
            RectTransform rt = World.MakeRect(gameObject);
            if (rt._parent != null) return;
            rt.lp = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            rt.lr = Quaternion.identity;
            rt.ls = Vector3.one;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
