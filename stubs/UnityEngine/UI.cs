// Plain stand-in for Unity's UI (UnityEngine.UI) and UnityEvent (UnityEngine.Events): data only, no drawing.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<System.Delegate> calls = new List<System.Delegate>();
        public void RemoveAllListeners() { calls.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static Material defaultMaterial;
        Color _color = Color.white;
        Material _material;
        public bool raycastTarget = true;

        internal override void OnAdded() { World.MakeRect(gameObject); }

        public virtual Color color { get { return _color; } set { _color = value; } }

        public virtual Material material
        {
            get { return _material ?? (defaultMaterial = defaultMaterial ?? new Material { name = "Default UI Material" }); }
            set { _material = value; }
        }

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        string _text = "";
        public virtual string text { get { return _text; } set { _text = value; } }
        public int fontSize = 14;
    }

    // The view is this object's own rect. A drag moves the content with the finger along the enabled axes, clamped
    // so that no edge of the view is left open (no elasticity or inertia), and raises onValueChanged with the
    // normalized position (x from 0 at the left end to 1 at the right, y from 1 at the top to 0 at the bottom).
    public class ScrollRect : MonoBehaviour, EventSystems.IBeginDragHandler, EventSystems.IDragHandler, EventSystems.IEndDragHandler
    {
        public class ScrollRectEvent : Events.UnityEvent<Vector2> { }

        public RectTransform content;
        public bool horizontal = true, vertical = true;
        ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        public ScrollRectEvent onValueChanged { get { return _onValueChanged; } }
        Vector2 _pointerStart, _contentStart;

        internal override void OnAdded() { World.MakeRect(gameObject); }

        public virtual void OnBeginDrag(EventSystems.PointerEventData eventData)
        {
            _pointerStart = Local(eventData.position);
            _contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(EventSystems.PointerEventData eventData)
        {
            Vector2 d = _contentStart + Local(eventData.position) - _pointerStart - content.anchoredPosition;
            Vector2 vMin, vMax, cMin, cMax;
            Bounds(out vMin, out vMax, out cMin, out cMax);
            d.x = horizontal ? Clamp(d.x, vMin.x, vMax.x, cMin.x, cMax.x) : 0;
            d.y = vertical ? Clamp(d.y, vMin.y, vMax.y, cMin.y, cMax.y) : 0;
            if (d == Vector2.zero) return;
            content.anchoredPosition += d;
            Bounds(out vMin, out vMax, out cMin, out cMax);
            onValueChanged.Invoke(new Vector2(Normalized(vMin.x, vMax.x, cMin.x, cMax.x), Normalized(vMin.y, vMax.y, cMin.y, cMax.y)));
        }

        public virtual void OnEndDrag(EventSystems.PointerEventData eventData) { }

        Vector2 Local(Vector2 screen)
        {
            return transform.InverseTransformPoint(new Vector3(screen.x, screen.y, transform.position.z));
        }

        // The view's and the content's rects, in the view's local space.
        void Bounds(out Vector2 vMin, out Vector2 vMax, out Vector2 cMin, out Vector2 cMax)
        {
            RectTransform view = (RectTransform)transform;
            vMin = Vector2.zero - Vector2.Scale(view.pivot, view.sizeDelta);
            vMax = vMin + view.sizeDelta;
            Vector2 min = Vector2.zero - Vector2.Scale(content.pivot, content.sizeDelta);
            cMin = transform.InverseTransformPoint(content.TransformPoint(min));
            cMax = transform.InverseTransformPoint(content.TransformPoint(min + content.sizeDelta));
        }

        // A content no larger than the view stays; a larger one moves by d only as far as it still covers the view.
        static float Clamp(float d, float vMin, float vMax, float cMin, float cMax)
        {
            if (cMax - cMin <= vMax - vMin) return 0;
            return System.Math.Min(System.Math.Max(d, vMax - cMax), vMin - cMin);
        }

        static float Normalized(float vMin, float vMax, float cMin, float cMax)
        {
            float over = (cMax - cMin) - (vMax - vMin);
            if (over <= 0) return vMin > cMin ? 1 : 0;
            return (vMin - cMin) / over;
        }
    }
}
