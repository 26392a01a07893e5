namespace jalriNor.UI
{
    /// <summary>
    /// A UI state that is pushed onto and popped off a stack of states. Each transition calls
    /// onStart when it begins and onFinish when it is done.
    /// </summary>
    public interface IUIState
    {
        /// <summary>
        /// The state this one was entered from.
        /// </summary>
        IUIState LastState { get; }

        /// <summary>
        /// False while a transition runs.
        /// </summary>
        bool IsAvailable { get; }

        void PushIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);

        void PushOut(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages);

        void PopIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);

        void PopOut(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages);
    }
}
