// Stands in for DOTween's extension methods (DG.Tweening): the shortcuts and settings that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        internal static Tweener To(object target, float duration, Func<Action<float>> startup) =>
            DOTween.Add(new Tweener(target, duration, startup));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => { Vector3 s = target.localScale; return p => target.localScale = Lerp(s, endValue, p); });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => { Vector3 s = target.localPosition; return p => target.localPosition = Lerp(s, endValue, p); });

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            To(target, duration, () =>
            {
                float s = target.localPosition.x;
                return p => { Vector3 v = target.localPosition; v.x = s + (endValue - s) * p; target.localPosition = v; };
            });

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            To(target, duration, () =>
            {
                float s = target.localPosition.y;
                return p => { Vector3 v = target.localPosition; v.y = s + (endValue - s) * p; target.localPosition = v; };
            });

        // FastBeyond360 turns through the Euler angles as given (0 to 360 is a full turn)
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            To(target, duration, () => { Vector3 s = target.localEulerAngles; return p => target.localRotation = Quaternion.Euler(Lerp(s, endValue, p)); });

        // The path starts at the current position; CatmullRom goes through every point, at even speed per segment length
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode) =>
            To(target, duration, () =>
            {
                Vector3[] pts = new Vector3[path.Length + 1];
                pts[0] = target.localPosition;
                Array.Copy(path, 0, pts, 1, path.Length);
                float[] len = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++)
                {
                    Vector3 d = pts[i] - pts[i - 1];
                    len[i] = len[i - 1] + (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                }
                return p =>
                {
                    float at = Math.Clamp(p, 0, 1) * len[len.Length - 1];
                    int i = 1;
                    while (i < pts.Length - 1 && len[i] < at) i++;
                    float seg = len[i] - len[i - 1], u = seg > 0 ? (at - len[i - 1]) / seg : 1;
                    Vector3 a = pts[i - 1], b = pts[i];
                    // Every PathType but Linear goes through the Catmull-Rom formula below,
                    // whereas DOTween reads CubicBezier waypoints in groups of three: a waypoint
                    // followed by its in and out control points.
                    if (pathType == PathType.Linear) { target.localPosition = Lerp(a, b, u); return; }
                    Vector3 p0 = pts[Math.Max(i - 2, 0)], p3 = pts[Math.Min(i + 1, pts.Length - 1)];
                    target.localPosition = (a * 2 + (b - p0) * u + (p0 * 2 - a * 5 + b * 4 - p3) * (u * u) + (a * 3 - p0 - b * 3 + p3) * (u * u * u)) * 0.5f;
                };
            });

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            To(target, duration, () => { float s = target.GetFloat(property); return p => target.SetFloat(property, s + (endValue - s) * p); });

        public static Tweener DOVector(this Material target, Vector4 endValue, string property, float duration) =>
            To(target, duration, () =>
            {
                Vector4 s = target.GetVector(property);
                return p => target.SetVector(property, new Vector4(s.x + (endValue.x - s.x) * p, s.y + (endValue.y - s.y) * p,
                    s.z + (endValue.z - s.z) * p, s.w + (endValue.w - s.w) * p));
            });
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Clamp(endValue, 0, 1);
            return ShortcutExtensions.To(target, duration, () => { float s = target.fillAmount; return p => target.fillAmount = s + (endValue - s) * p; });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            ShortcutExtensions.To(target, duration, () =>
            {
                Color s = target.color;
                return p => target.color = new Color(s.r + (endValue.r - s.r) * p, s.g + (endValue.g - s.g) * p,
                    s.b + (endValue.b - s.b) * p, s.a + (endValue.a - s.a) * p);
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            ShortcutExtensions.To(target, duration, () => { float s = target.alpha; return p => target.alpha = s + (endValue - s) * p; });

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            ShortcutExtensions.To(target, duration, () =>
            {
                Vector2 s = target.sizeDelta;
                return p => target.sizeDelta = new Vector2(s.x + (endValue.x - s.x) * p, s.y + (endValue.y - s.y) * p);
            });
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Remove(t);
            s.Add(t, null, t.duration);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, 0);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play on their own from the next tick; nothing pauses them
        public static T Play<T>(this T t) where T : Tween => t;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && t.loops >= 0) t.Advance(float.MaxValue);
            t.active = false;
            DOTween.Remove(t);
        }
    }
}
