// Plain stand-in for Unity's EventSystems: pointer events delivered to handlers the way Unity's EventSystem does.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, ICancelHandler
    {
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnDrop(PointerEventData eventData) { }
        public virtual void OnCancel(BaseEventData eventData) { }
    }

    internal static class PointerInput
    {
        static PointerEventData ev;
        static GameObject press, drag, hover;
        static bool dragging, eligible;
        static readonly List<GameObject> hovered = new List<GameObject>();

        internal static void Reset()
        {
            ev = null;
            press = drag = hover = null;
            hovered.Clear();
        }

        static void Execute<T>(GameObject go, Action<T> f) where T : class
        {
            if (go == null) return;
            foreach (var c in go.components.ToArray())
                if (c is T h && c is Behaviour b && b.isActiveAndEnabled)
                {
                    try { f(h); }
                    catch (Exception e) { World.LogException(e); }
                }
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go == null ? null : go._tr; t != null; t = t._parent)
                foreach (var c in t._go.components)
                    if (c is T && c is Behaviour b && b.isActiveAndEnabled) return t._go;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f) where T : class
        {
            GameObject h = Handler<T>(go);
            Execute(h, f);
            return h;
        }

        static void Hover(GameObject over)
        {
            if (over == hover) return;
            Transform common = null;
            for (Transform a = hover == null ? null : hover._tr; a != null && common == null; a = a._parent)
                for (Transform b = over == null ? null : over._tr; b != null; b = b._parent)
                    if (a == b) { common = a; break; }
            for (Transform t = hover == null ? null : hover._tr; t != null && t != common; t = t._parent)
            {
                Execute<IPointerExitHandler>(t._go, h => h.OnPointerExit(ev));
                hovered.Remove(t._go);
            }
            hover = over;
            for (Transform t = over == null ? null : over._tr; t != null && t != common; t = t._parent)
            {
                Execute<IPointerEnterHandler>(t._go, h => h.OnPointerEnter(ev));
                hovered.Add(t._go);
            }
        }

        internal static void Down(GameObject over, Vector2 pos)
        {
            ev = new PointerEventData { position = pos, pressPosition = pos };
            Hover(over);
            press = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(ev)) ?? Handler<IPointerClickHandler>(over);
            drag = Handler<IDragHandler>(over);
            dragging = false;
            eligible = true;
        }

        internal static void Move(GameObject over, Vector2 pos)
        {
            ev.position = pos;
            Hover(over);
            if (drag == null) return;
            if (!dragging && (pos - ev.pressPosition).sqrMagnitude >= 100f)
            {
                Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(ev));
                dragging = true;
                eligible = false;
                if (press != drag)
                {
                    Execute<IPointerUpHandler>(press, h => h.OnPointerUp(ev));
                    press = null;
                }
            }
            if (dragging) Execute<IDragHandler>(drag, h => h.OnDrag(ev));
        }

        internal static void Up(GameObject over, Vector2 pos)
        {
            if (ev == null) return;
            if (pos != ev.position) Move(over, pos);
            else Hover(over);
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(ev));
            if (press != null && press == Handler<IPointerClickHandler>(over) && eligible)
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(ev));
            else if (drag != null && dragging)
                ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(ev));
            if (drag != null && dragging) Execute<IEndDragHandler>(drag, h => h.OnEndDrag(ev));
            // Unlike Unity, which on release sends OnPointerExit to each object in the hovered
            // list, this sends it only to the nearest exit handler at or above the last hovered
            // object, so the other hovered ancestors get no exit.
            ExecuteHierarchy<IPointerExitHandler>(hover, h => h.OnPointerExit(ev));
            hover = null;
            hovered.Clear();
            press = drag = null;
            ev = null;
        }

        internal static void Release(GameObject go)
        {
            if (ev != null) Up(go, go == hover ? ev.position : EngineHost.ScreenPoint(go));
        }

        internal static GameObject HitTest(Vector2 pos)
        {
            GameObject best = null;
            int bestOrder = int.MinValue;
            foreach (var r in World.roots.ToArray()) Hit(r, pos, r.GetComponent<Canvas>() != null, 0, ref best, ref bestOrder);
            return best;
        }

        static void Hit(GameObject go, Vector2 pos, bool inCanvas, int order, ref GameObject best, ref int bestOrder)
        {
            if (!go._active) return;
            var cv = go.GetComponent<Canvas>();
            // Only a canvas with overrideSorting set changes the order here, so a root canvas's
            // sortingOrder is ignored unless that flag is on, whereas in Unity a root canvas's
            // sortingOrder always applies. When two objects have equal order, the one met later in
            // the walk wins.
            if (cv != null) { inCanvas = true; if (cv.overrideSorting) order = cv.sortingOrder; }
            var g = go.GetComponent<Graphic>();
            // The hit area is just the sizeDelta rectangle around the pivot; unlike Unity, a
            // CanvasGroup's blocksRaycasts and any masks are never consulted.
            if (inCanvas && g != null && g.enabled && g.raycastTarget && go._tr is RectTransform rt && order >= bestOrder)
            {
                Vector3 l = rt.InverseTransformPoint(new Vector3(pos.x, pos.y, rt.position.z));
                if (l.x >= -rt.pivot.x * rt.sizeDelta.x && l.x <= (1 - rt.pivot.x) * rt.sizeDelta.x &&
                    l.y >= -rt.pivot.y * rt.sizeDelta.y && l.y <= (1 - rt.pivot.y) * rt.sizeDelta.y)
                {
                    best = go;
                    bestOrder = order;
                }
            }
            foreach (var ch in go._tr.children.ToArray()) Hit(ch._go, pos, inCanvas, order, ref best, ref bestOrder);
        }
    }
}
