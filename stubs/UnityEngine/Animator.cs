// Plain stand-in for Unity's Animator: the controller is data (states with lengths, `>next` exits, trigger targets).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; } = 1f;
        internal string next;
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimationClip> clips = new List<AnimationClip>();
        internal Dictionary<string, string> triggers = new Dictionary<string, string>();
        public AnimationClip[] animationClips { get { return clips.ToArray(); } }

        internal AnimationClip Clip(string state)
        {
            foreach (var c in clips) if (c.name == state) return c;
            return null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        string state = "", pending;
        float time, pendingTime;
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } }

        internal void SetData(string key, string value)
        {
            foreach (var item in value.Split('|'))
            {
                string[] kv = item.Split('>')[0].Split(':');
                if (key == "triggers") { controller.triggers[kv[0]] = kv[1]; continue; }
                var clip = new AnimationClip { name = kv[0] };
                if (kv.Length > 1) clip.length = float.Parse(kv[1], CultureInfo.InvariantCulture);
                if (item.Contains(">")) clip.next = item.Substring(item.IndexOf('>') + 1);
                controller.clips.Add(clip);
            }
            if (key == "states") Rebind();
        }

        float Length(string s) { var c = controller.Clip(s); return c != null && c.length > 0 ? c.length : 1f; }

        internal override void OnWake() { World.animators.Add(this); }
        internal override void OnActivated() { Rebind(); }

        public void Rebind()
        {
            state = controller.clips.Count > 0 ? controller.clips[0].name : "";
            time = 0;
            pending = null;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            pending = stateName;
            pendingTime = normalizedTime;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            // Jumps straight to the state at the given offset and ignores the transition duration,
            // unlike Unity, which blends from the current state over that duration.
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void SetTrigger(string name)
        {
            // Plays the mapped state, or a state named like the trigger, from its start, unlike
            // Unity, which only sets a trigger parameter for the controller's transitions to use
            // and warns when no parameter has that name.
            Play(controller.triggers.TryGetValue(name, out string s) ? s : name, 0, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = Length(state);
            return new AnimatorStateInfo { state = state, normalizedTime = time / len };
        }

        internal void Tick(float dt)
        {
            if (pending != null)
            {
                state = pending;
                time = pendingTime * Length(state);
                pending = null;
            }
            float prev = time;
            time += dt * speed;
            var clip = controller.Clip(state);
            if (clip == null) return;
            foreach (var e in clip.events.ToArray())
                if (prev < e.time && e.time <= time) Fire(e);
            while (clip != null && clip.next != null && time >= Length(state))
            {
                time -= Length(state);
                state = clip.next;
                clip = controller.Clip(state);
            }
        }

        void Fire(AnimationEvent e)
        {
            foreach (var c in gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                var m = World.FindMethod(c.GetType(), e.functionName);
                // A component without the method is skipped silently, whereas Unity logs an error
                // that the AnimationEvent has no receiver.
                if (m == null) continue;
                var ps = m.GetParameters();
                // Only int and AnimationEvent parameters get a matching value here, whereas Unity
                // also passes floatParameter, stringParameter or objectReferenceParameter to
                // float, string and Object parameters.
                object[] args = ps.Length == 0 ? null : new object[] { ps[0].ParameterType == typeof(int) ? e.intParameter : (object)e };
                try { m.Invoke(c, args); }
                catch (Exception ex) { World.LogException(ex); }
            }
        }
    }
}
