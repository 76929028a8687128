/*
 * Attaches one pointer listener per GameObject. It forwards clicks to onClick and, once SetBtObj
 * names a target, shrinks that target while pressed and restores it on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameFrameWork
{
    public class EventTriggerListener : EventTrigger
    {
        public delegate void VoidDelegate(GameObject go);

        public VoidDelegate onClick;

        private GameObject _btObj;
        private Transform _pressed;
        private Vector3 _btScale;

        public static EventTriggerListener Get(GameObject go)
        {
            // Reuses an existing listener, so an object has at most one; assigning onClick then
            // replaces any earlier handler instead of adding to it.
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListener>();
            }
            return listener;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(gameObject);
            }
        }

        /// <summary>
        /// Press feedback: btObj shrinks to 0.9 of its scale while pressed. The flag and the vector
        /// have no known use and are ignored.
        /// </summary>
        public void SetBtObj(GameObject btObj, bool flag = false, Vector3 v = default(Vector3))
        {
            _btObj = btObj;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (_btObj != null)
            {
                _pressed = _btObj.transform;
                // The scale is captured at press time and the restore returns to it, e.g. 1
                // becomes 0.9 while pressed and goes back to 1.
                _btScale = _pressed.localScale;
                _pressed.localScale = _btScale * 0.9f;
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // _pressed skips an up that had no matching down, and clearing it prevents a second
            // restore.
            if (_pressed != null)
            {
                _pressed.localScale = _btScale;
                _pressed = null;
            }
        }
    }
}
