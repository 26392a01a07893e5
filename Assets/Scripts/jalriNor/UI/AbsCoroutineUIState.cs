/*
 * Gives UI states coroutine-driven transitions. Subclasses supply four IEnumerator animations, and
 * each public PushIn, PushOut, PopIn and PopOut overload starts a wrapper coroutine on the Handler
 * singleton. The wrapper runs onStart and, for the incoming cases, may record the previous state.
 * It clears IsAvailable while stepping through the subclass animation, then sets it back and runs
 * onFinish. The public methods return without waiting, so the end of a transition is only
 * signalled through onFinish.
 */
using System.Collections;
using UnityEngine;
using jalriNor.Unity;

namespace jalriNor.UI
{
    /// <summary>
    /// 基本的UI状态 - 使用携程简易过渡动画
    /// </summary>
    public abstract class AbsCoroutineUIState : AbsUIState
    {
        #region 子类实现

        /// <summary>
        /// push方式打开
        /// </summary>
        public abstract IEnumerator PushIn(IUIState state, params object[] messages);

        /// <summary>
        /// push方式关闭
        /// </summary>
        public abstract IEnumerator PushOut(IUIState state, params object[] messages);

        /// <summary>
        /// pop方式打开
        /// </summary>
        public abstract IEnumerator PopIn(IUIState state, params object[] messages);

        /// <summary>
        /// pop方式关闭
        /// </summary>
        public abstract IEnumerator PopOut(IUIState state, params object[] messages);
        #endregion

        #region 携程
        public override void PushIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            // 携程执行入栈
            SingletonScript<Handler>.Instance.StartCoroutineCustom(this.UsurpC(state, onStart, onFinish, messages));
        }

        protected virtual IEnumerator UsurpC(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) { onStart(); }

            // LastState is taken from the incoming state unless that state already points back to
            // this one, which keeps the two states from becoming each other's LastState.
            if (state != null && state.LastState != this) LastState = state;

            IsAvailable = false;
            // Steps the subclass enumerator by hand and re-yields each value unchanged, so
            // whatever it yields is handled by the runner started through StartCoroutineCustom as
            // if yielded directly.
            IEnumerator coroutine = this.PushIn(state, messages);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
            // IsAvailable is restored only if the animation runs to its end; if the coroutine is
            // stopped early it stays false and onFinish never runs.
            IsAvailable = true;

            if (onFinish != null) { onFinish(); }
        }

        public override void PushOut(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            // 携程执行入栈
            SingletonScript<Handler>.Instance.StartCoroutineCustom(this.UsurpedC(nextState, onStart, onFinish, messages));
        }

        /// <summary>
        /// Outgoing counterpart of UsurpC; it leaves LastState unchanged.
        /// </summary>
        protected virtual IEnumerator UsurpedC(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) { onStart(); }

            IsAvailable = false;
            IEnumerator coroutine = this.PushOut(nextState, messages);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
            IsAvailable = true;

            if (onFinish != null) { onFinish(); }
        }

        public override void PopIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            // 携程执行出栈
            SingletonScript<Handler>.Instance.StartCoroutineCustom(this.SuppressC(state, onStart, onFinish, messages));
        }

        /// <summary>
        /// Pop-in mirror of UsurpC, including the same LastState guard.
        /// </summary>
        protected virtual IEnumerator SuppressC(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) { onStart(); }

            if (state != null && state.LastState != this) LastState = state;

            IsAvailable = false;
            IEnumerator coroutine = this.PopIn(state, messages);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
            IsAvailable = true;

            if (onFinish != null) { onFinish(); }
        }

        public override void PopOut(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            // 携程执行出栈
            SingletonScript<Handler>.Instance.StartCoroutineCustom(this.SuppressedC(nextState, onStart, onFinish, messages));
        }

        /// <summary>
        /// Pop-out mirror of UsurpedC; like it, LastState is left as is.
        /// </summary>
        protected virtual IEnumerator SuppressedC(IUIState nextState, System.Action onStart, System.Action onFinish, params object[] messages)
        {
            if (onStart != null) { onStart(); }

            IsAvailable = false;
            IEnumerator coroutine = this.PopOut(nextState, messages);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
            IsAvailable = true;

            if (onFinish != null) { onFinish(); }
        }

        #endregion
    }
}
