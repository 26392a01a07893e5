/*
 * Exposes an event bus through the router. EventProvider owns a Bus and forwards each IBus call to
 * it, and it registers three actions that hold the provider and turn router arguments into typed
 * Register, Unregister and Post calls. The generic argument of Act sets the event type, and
 * data[0] carries the listener or the event, so it must cast to that type.
 */
using UnityEngine;
using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Action;
using jalriNor.Legion.Events;

namespace jalriNor.Legion.Routers.Common
{
    public class EventProvider : AbsSingletonProvider<EventProvider>, IBus
    {
        #region const

        public const string PROVIDER_EVENT = "PROVIDER_EVENT";
        public const string ACTION_EVENT_REGISTER = "ACTION_EVENT_REGISTER";
        public const string ACTION_EVENT_UNREGISTER = "ACTION_EVENT_UNREGISTER";
        public const string ACTION_EVENT_POST = "ACTION_EVENT_POST";

        #endregion

        /// <summary>
        /// Every listener lives in this Bus; the provider keeps no other state.
        /// </summary>
        private IBus bus;


        public EventProvider()
        {
            // The bus exists before the actions are registered, so any action dispatched after
            // construction forwards to it.
            bus = new Bus();
            RegisterActions();
        }
        #region Provider

        protected override void RegisterActions()
        {
            RegisterAction(ACTION_EVENT_REGISTER, new EventRegisterAction(this));
            RegisterAction(ACTION_EVENT_UNREGISTER, new EventUnregisterAction(this));
            RegisterAction(ACTION_EVENT_POST, new EventPostAction(this));
        }

        #endregion
        #region IBus
        public void Register<T>(System.Action<T> eventListener)
        {
            bus.Register<T>(eventListener);
        }

        public void Unregister<T>(System.Action<T> eventListener)
        {
            bus.Unregister<T>(eventListener);
        }

        public void Post<T>(T theEvent)
        {
            bus.Post<T>(theEvent);
        }

        public void Clear<T>()
        {
            bus.Clear<T>();
        }
        public void ClearAll()
        {
            bus.ClearAll();
        }
        #endregion
    }
    #region Action

    public abstract class AbsEventAction
    {
        /// <summary>
        /// Provider that each subclass forwards its call to.
        /// </summary>
        protected EventProvider provider;
        public AbsEventAction(EventProvider provider)
        {
            this.provider = provider;
        }

    }

    public class EventRegisterAction : AbsEventAction, IAction, IAction_Void_1
    {
        public EventRegisterAction(EventProvider provider) : base(provider) { }
        public void Act<T1>(params object[] data)
        {
            // data[0] must be a System.Action<T1> with the same T1 given to Act, or the cast
            // throws InvalidCastException.
            provider.Register<T1>((System.Action<T1>)data[0]);
        }

    }

    public class EventUnregisterAction : AbsEventAction, IAction, IAction_Void_1
    {
        public EventUnregisterAction(EventProvider provider) : base(provider) { }
        public void Act<T1>(params object[] data)
        {
            // Hands the delegate from data[0] to the same bus, cast to System.Action<T1> as in
            // registration.
            provider.Unregister<T1>((System.Action<T1>)data[0]);
        }

    }
    public class EventPostAction : AbsEventAction, IAction, IAction_Void_1
    {
        public EventPostAction(EventProvider provider) : base(provider) { }
        public void Act<T1>(params object[] data)
        {
            // data[0] is cast to T1; a boxed value type unboxes only when it is exactly T1.
            provider.Post<T1>((T1)data[0]);
        }

    }


    #endregion
}
