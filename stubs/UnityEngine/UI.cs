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

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : Events.UnityEvent<Vector2> { }

        public bool horizontal = true, vertical = true;
        ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        public ScrollRectEvent onValueChanged { get { return _onValueChanged; } }

        internal override void OnAdded() { World.MakeRect(gameObject); }
    }
}
