// Stand-in for NGUI's tweens (not NGUI's code): UITweener moves its factor from 0 to 1 (or back)
// over simulated time while it is enabled, hands it to OnUpdate each frame and runs onFinished at
// the end; TweenPosition, TweenScale and TweenAlpha are the kinds page views use for their effect
// steps (tweenGroup is the step).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>Once stops at the end; PingPong turns round at each end and never stops.</summary>
    public enum Style { Once, PingPong }

    public Style style = Style.Once;
    /// <summary>Seconds from the start of a play until the value starts to move.</summary>
    public float delay;
    public float duration = 1f;
    /// <summary>UI tweens run on unscaled time, so they move while the game is paused.</summary>
    public bool ignoreTimeScale = true;
    /// <summary>The effect step of a page that plays this tween.</summary>
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float factor;
    private int direction = 1;
    private bool started;
    private float startTime;

    /// <summary>How far the tween is, 0 (from) to 1 (to); setting it shows that point.</summary>
    public float tweenFactor
    {
        get { return factor; }
        set { factor = Mathf.Clamp01(value); OnUpdate(factor, false); }
    }

    /// <summary>Sets the tween's value for <paramref name="factor"/>, 0 (from) to 1 (to).</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    /// <summary>Plays towards to (forward) or towards from, from where the tween stands.</summary>
    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }

    /// <summary>Goes back to the start of the present direction; the delay counts again.</summary>
    public void ResetToBeginning()
    {
        started = false;
        factor = direction > 0 ? 0f : 1f;
        OnUpdate(factor, false);
    }

    void Update()
    {
        float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        if (!started)
        {
            started = true;
            startTime = now + delay;
        }
        if (now < startTime) return;

        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        factor += (duration > 0f ? delta / duration : 1f) * direction;
        if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = factor > 1f ? 2f - factor : -factor;
            direction = -direction;
        }
        if (style == Style.Once && (direction > 0 ? factor >= 1f : factor <= 0f))
        {
            factor = Mathf.Clamp01(factor);
            OnUpdate(factor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else OnUpdate(factor, false);
    }

    void OnDisable() { started = false; }
}

/// <summary>Moves the object's local position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.LerpUnclamped(from, to, factor); }
}

/// <summary>Scales the object.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.LerpUnclamped(from, to, factor); }
}

/// <summary>Fades the widget on the object (or the first one below it).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponentInChildren<UIWidget>();
        if (widget != null) widget.alpha = Mathf.LerpUnclamped(from, to, factor);
    }
}
