/*
 * Implements IUIState with settable LastState and IsAvailable, leaving all four transitions for
 * subclasses to write; only subclasses may set either property.
 */
namespace jalriNor.UI
{
    /// <summary>
    /// The base of the UI states; a subclass says how each transition runs.
    /// </summary>
    public abstract class AbsUIState : IUIState
    {
        public IUIState LastState { get; protected set; }

        /// <summary>
        /// Starts true, so a freshly made state can take its first transition at once.
        /// </summary>
        public bool IsAvailable { get; protected set; } = true;

        public abstract void PushIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);

        public abstract void PushOut(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages);

        public abstract void PopIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);

        public abstract void PopOut(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages);
    }
}
