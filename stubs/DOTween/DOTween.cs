// Stands in for DOTween (DG.Tweening): tweens and sequences over game time, ticked by a hidden "[DOTween]" object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only these nine of DOTween's eases exist in this stub; the real enum has many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCubic, InOutCubic, InExpo, OutExpo, OutCirc, OutQuart, InOutBack }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D, TopDown2D }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        internal object target;
        internal float duration, position;
        internal int loops = 1, loopsDone;
        internal bool active = true, started, finished;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal abstract void Apply(float from, float to);
        internal virtual void Rewind() { }

        // Moves on by dt, loop by loop; true when the tween has ended (completed or killed)
        internal bool Advance(float dt)
        {
            while (true)
            {
                float from = position;
                position = position + dt >= duration - Eps ? duration : position + dt;
                dt -= position - from;
                Apply(from, position);
                started = true;
                if (!active) return true;
                if (position < duration) return false;
                if (loops >= 0 && ++loopsDone >= loops)
                {
                    active = false;
                    DOTween.Call(onComplete);
                    return true;
                }
                Rewind();
                position = 0;
                if (dt <= 0 || duration <= 0) return false;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> _startup;
        Action<float> _set;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
        }

        internal override void Apply(float from, float to)
        {
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            try
            {
                if (_set == null) _set = _startup();
                _set(Eval(ease, duration > 0 ? to / duration : 1));
            }
            catch (Exception) { active = false; }
        }

        static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InOutBack:
                    float s = 1.70158f * 1.525f, u = t * 2;
                    if (u < 1) return 0.5f * (u * u * ((s + 1) * u - s));
                    u -= 2;
                    return 0.5f * (u * u * ((s + 1) * u + s) + 2);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();

        internal Sequence() { }

        internal void Add(Tween t, TweenCallback cb, float length)
        {
            _items.Add((duration, t, cb));
            duration += length;
        }

        internal override void Apply(float from, float to)
        {
            foreach (var (at, t, cb) in _items)
            {
                if (!active) return;
                if (cb != null)
                {
                    if ((at > from + Eps || from == 0) && at <= to + Eps) DOTween.Call(cb);
                }
                else if (t.active && !t.finished && to + Eps >= at)
                {
                    float local = to - at >= t.duration - Eps ? t.duration : Math.Max(to - at, 0);
                    t.Apply(t.position, local);
                    t.position = local;
                    t.started = true;
                    if (local >= t.duration)
                    {
                        t.finished = true;
                        DOTween.Call(t.onComplete);
                    }
                }
            }
        }

        // A restarting loop sets the nested tweens back to their start values, last first, as DOTween does
        internal override void Rewind()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                Tween t = _items[i].tween;
                if (t == null || !t.started) continue;
                if (t.active) t.Apply(t.position, 0);
                t.position = 0;
                t.finished = false;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _updater;

        public static Sequence Sequence() => Add(new Sequence());

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                // This stub matches only tweens whose target is the same reference, while real
                // DOTween.Kill also kills tweens whose id equals targetOrId.
                if (t.active && t.target != null && t.target == targetOrId)
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (_updater == null)
            {
                GameObject go = new GameObject("[DOTween]");
                _updater = go.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            _tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => _tweens.Remove(t);

        internal static void Tick(float dt)
        {
            if (dt <= 0) return;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && t.Advance(dt)) t.active = false;
            }
            _tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear()
        {
            _tweens.Clear();
            _updater = null;
        }

        // Safe mode: an error inside a callback is logged and the tween goes on
        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e); }
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
        void OnDestroy() => DOTween.Clear();
    }
}
