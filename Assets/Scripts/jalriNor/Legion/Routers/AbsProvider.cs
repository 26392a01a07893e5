using System.Collections.Generic;
using jalriNor.Legion.Routers.Action;

namespace jalriNor.Legion.Routers
{
    /// <summary>
    /// A provider: a set of named actions.
    /// </summary>
    public abstract class AbsProvider
    {
        protected readonly Dictionary<string, IAction> actions = new Dictionary<string, IAction>();

        protected abstract void RegisterActions();

        protected void RegisterAction(string name, IAction action)
        {
            actions[name] = action;
        }

        /// <summary>
        /// The action registered under name (one of the provider's ACTION_ names), or null.
        /// </summary>
        public IAction GetAction(string name)
        {
            IAction action;
            actions.TryGetValue(name, out action);
            return action;
        }
    }

    /// <summary>
    /// A provider with one shared instance.
    /// </summary>
    public abstract class AbsSingletonProvider<T> : AbsProvider where T : AbsSingletonProvider<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }
}
