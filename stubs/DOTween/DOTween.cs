// Stand-in for DOTween (not DOTween's code): DOTween.To over a Vector2 getter and setter,
// Transform.DOLocalMove and Transform.DOLocalRotate, with SetEase and OnComplete. A hidden object
// moves every live tween each frame on scaled simulated time; a tween takes its start value on
// its first frame and ends, calling OnComplete, after its duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InOutQuad }

    public enum RotateMode { Fast }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public class Tweener
    {
        private readonly UnityEngine.Object target;
        private readonly Func<Action<float>> begin;
        private readonly float duration;
        private Action<float> apply;
        private Ease ease = Ease.OutQuad;
        private TweenCallback onComplete;
        private float elapsed;

        /// <param name="begin">Reads the start value and gives what sets the value for an eased 0..1.</param>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTweenComponent.Add(this);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>One frame; false once the tween has ended (or its target is gone).</summary>
        internal bool Step(float delta)
        {
            if (!ReferenceEquals(target, null) && !target) return false;
            if (apply == null) apply = begin();
            elapsed += delta;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            apply(ease == Ease.OutQuad ? t * (2f - t) : t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t));
            if (t < 1f) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                Vector2 start = getter();
                return f => setter(Vector2.Lerp(start, endValue, f));
            });
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return f => target.localPosition = Vector3.Lerp(start, endValue, f);
            });
        }

        /// <summary>Fast: turns the shortest way to the end rotation.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion start = target.localRotation, end = Quaternion.Euler(endValue);
                return f => target.localRotation = Quaternion.Slerp(start, end, f);
            });
        }
    }

    /// <summary>The hidden object that moves the tweens each frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;
        private readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (!instance)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tweener t in tweens.ToArray())
                if (!t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }
}
