using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How a timer counts: Time follows the game clock (stops while timeScale is 0), IngoreTimeScale
/// counts real time, so it keeps running while the game is paused.
/// </summary>
public enum TimeEventType
{
    Time,
    IngoreTimeScale
}

/// <summary>
/// Named countdown timers, one per TimerName. SubscribePool makes a timer (replacing any of the same
/// name), which counts once Start is called: OnUpdate runs on every tick (each interval, or every
/// frame when no interval is set), OnComplete when the time runs out. Reset stops a timer for good
/// (nothing fires afterwards); its time left stays readable until the name is subscribed again.
/// </summary>
public class SmartTimer : TUSingleton<SmartTimer>
{
    public enum TimerName
    {
        GameMonitor,
        TimeWarn,
        CarTask,
        CarTaskUI,
        ContinuePage,
        FlashSale,
        MotoRevive,
        MotoNitrogen,
        ModeFreeTime
    }

    private Dictionary<TimerName, TimeEvent> timers = new Dictionary<TimerName, TimeEvent>();

    public TimeEvent SubscribePool(TimerName name, double seconds, bool loop = false, TimeEventType type = TimeEventType.Time)
    {
        TimeEvent timer = new TimeEvent((float)seconds, loop, type);
        timers[name] = timer;
        return timer;
    }

    public void AppendTime(TimerName name, float seconds)
    {
        TimeEvent timer;
        if (timers.TryGetValue(name, out timer))
        {
            timer.surplusTime += seconds;
        }
    }

    public void Pause(TimerName name, bool state)
    {
        TimeEvent timer;
        if (timers.TryGetValue(name, out timer))
        {
            timer.paused = state;
        }
    }

    public void Reset(TimerName name)
    {
        TimeEvent timer;
        if (timers.TryGetValue(name, out timer))
        {
            timer.running = false;
        }
    }

    /// <summary>
    /// Seconds left; negative by up to a frame once the timer has run out, 0 for a name never
    /// subscribed.
    /// </summary>
    public float SurplusTime(TimerName name)
    {
        TimeEvent timer;
        return timers.TryGetValue(name, out timer) ? timer.surplusTime : 0f;
    }

    public void Clear()
    {
        timers.Clear();
    }

    void Update()
    {
        foreach (TimeEvent timer in new List<TimeEvent>(timers.Values))
        {
            timer.Tick(timer.type == TimeEventType.IngoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }
}

/// <summary>
/// One SmartTimer countdown, set up fluently, and the event its OnUpdate callbacks receive.
/// </summary>
public class TimeEvent
{
    public float surplusTime;
    internal TimeEventType type;
    internal bool running;
    internal bool paused;
    private float duration;
    private bool loop;
    private float interval;
    private float sinceTick;
    private Action<TimeEvent> onUpdate;
    private Action onComplete;

    internal TimeEvent(float seconds, bool loop, TimeEventType type)
    {
        duration = surplusTime = seconds;
        this.loop = loop;
        this.type = type;
    }

    /// <summary>
    /// Seconds left, rounded to whole seconds.
    /// </summary>
    public int surplusTimeRound
    {
        get { return Mathf.RoundToInt(surplusTime); }
    }

    /// <summary>
    /// Ticks every <paramref name="seconds"/>; onInterval, when given, is added to the tick callbacks.
    /// </summary>
    public TimeEvent SetIntervalTime(float seconds, Action<TimeEvent> onInterval = null)
    {
        interval = seconds;
        return onInterval != null ? OnUpdate(onInterval) : this;
    }

    public TimeEvent OnUpdate(Action callback)
    {
        return OnUpdate(e => callback());
    }

    public TimeEvent OnUpdate(Action<TimeEvent> callback)
    {
        onUpdate += callback;
        return this;
    }

    public TimeEvent OnComplete(Action callback)
    {
        onComplete += callback;
        return this;
    }

    public void Start()
    {
        running = true;
    }

    internal void Tick(float deltaTime)
    {
        if (!running || paused)
            return;
        surplusTime -= deltaTime;
        sinceTick += deltaTime;
        // A tick that stops the timer (Reset) also ends this frame's ticks and the completion.
        while (running && sinceTick >= interval)
        {
            sinceTick = interval > 0 ? sinceTick - interval : 0;
            if (onUpdate != null)
                onUpdate(this);
            if (interval <= 0)
                break;
        }
        if (running && surplusTime <= 0)
        {
            if (loop)
                surplusTime += duration;
            else
                running = false;
            if (onComplete != null)
                onComplete();
        }
    }
}
