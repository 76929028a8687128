/*
 * Keeps a static, process-wide message bus: listeners are stored per message name as one combined
 * delegate, and Broadcast casts that delegate to the Action shape of its argument types before
 * invoking it. Adding, removing and broadcasting under one name must all use the same signature,
 * because the first listener fixes the stored delegate type. The dictionary is shared by every
 * caller.
 */
using System;
using System.Collections.Generic;

namespace GameFrameWork
{
    /// <summary>
    /// Listeners keyed by message name; a broadcast nobody listens to does nothing.
    /// </summary>
    public static class Messenger
    {
        private static Dictionary<string, Delegate> _eventTable = new Dictionary<string, Delegate>();

        private static void Add(string eventType, Delegate handler)
        {
            Delegate d;
            // TryGetValue leaves d null for a new name, and Delegate.Combine(null, handler) then
            // returns handler alone.
            _eventTable.TryGetValue(eventType, out d);
            // Combine throws ArgumentException when handler's type differs from the stored one,
            // e.g. an Action<int> added under a name that already holds an Action.
            _eventTable[eventType] = Delegate.Combine(d, handler);
        }

        private static void Remove(string eventType, Delegate handler)
        {
            Delegate d;
            if (_eventTable.TryGetValue(eventType, out d))
            {
                // Delegate.Remove drops the last matching occurrence; a handler that was never
                // added leaves d unchanged.
                d = Delegate.Remove(d, handler);
                // Dropping the entry once no listener is left makes Get return null again, so
                // Broadcast does nothing.
                if (d == null)
                {
                    _eventTable.Remove(eventType);
                }
                else
                {
                    _eventTable[eventType] = d;
                }
            }
        }

        private static Delegate Get(string eventType)
        {
            Delegate d;
            _eventTable.TryGetValue(eventType, out d);
            return d;
        }

        public static void AddListener(string eventType, Action handler)
        {
            Add(eventType, handler);
        }

        public static void AddListener<T>(string eventType, Action<T> handler)
        {
            Add(eventType, handler);
        }

        public static void AddListener<T, U>(string eventType, Action<T, U> handler)
        {
            Add(eventType, handler);
        }

        public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler)
        {
            Add(eventType, handler);
        }

        public static void RemoveListener(string eventType, Action handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveListener<T>(string eventType, Action<T> handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveListener<T, U>(string eventType, Action<T, U> handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler)
        {
            Remove(eventType, handler);
        }

        public static void Broadcast(string eventType)
        {
            // The cast throws InvalidCastException if the listeners were added with another
            // signature; a name with no listeners gives null, and nothing runs.
            Action a = (Action)Get(eventType);
            if (a != null)
            {
                // Listeners run in the order they were added; an exception in one stops the rest.
                a();
            }
        }

        public static void Broadcast<T>(string eventType, T arg1)
        {
            Action<T> a = (Action<T>)Get(eventType);
            if (a != null)
            {
                a(arg1);
            }
        }

        public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
        {
            Action<T, U> a = (Action<T, U>)Get(eventType);
            if (a != null)
            {
                a(arg1, arg2);
            }
        }

        public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
        {
            Action<T, U, V> a = (Action<T, U, V>)Get(eventType);
            if (a != null)
            {
                a(arg1, arg2, arg3);
            }
        }
    }
}
