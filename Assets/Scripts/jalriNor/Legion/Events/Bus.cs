/*
 * Dispatches events by their compile-time type: each type maps to one multicast delegate that
 * Register grows and Unregister shrinks, and Post invokes it with the event.
 */
using System;
using System.Collections.Generic;

namespace jalriNor.Legion.Events
{
    /// <summary>
    /// Events by type: a posted event goes to every listener registered for its type.
    /// </summary>
    public interface IBus
    {
        void Register<T>(Action<T> eventListener);
        void Unregister<T>(Action<T> eventListener);
        void Post<T>(T theEvent);
        void Clear<T>();
        void ClearAll();
    }

    public class Bus : IBus
    {
        private readonly Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

        public void Register<T>(Action<T> eventListener)
        {
            Delegate current;
            // When the type is new, current stays null and Combine returns the listener alone.
            listeners.TryGetValue(typeof(T), out current);
            listeners[typeof(T)] = Delegate.Combine(current, eventListener);
        }

        public void Unregister<T>(Action<T> eventListener)
        {
            Delegate current;
            if (listeners.TryGetValue(typeof(T), out current))
                listeners[typeof(T)] = Delegate.Remove(current, eventListener);
        }

        public void Post<T>(T theEvent)
        {
            Delegate current;
            if (listeners.TryGetValue(typeof(T), out current) && current != null)
                ((Action<T>)current)(theEvent);
        }

        public void Clear<T>()
        {
            listeners.Remove(typeof(T));
        }

        public void ClearAll()
        {
            listeners.Clear();
        }
    }
}
