using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A page's numbered effect steps: step n is every UITweener under the page whose tweenGroup is n.
/// </summary>
public class TTUIEffectItem
{
    private readonly Dictionary<int, List<UITweener>> steps = new Dictionary<int, List<UITweener>>();
    private readonly Dictionary<int, Action> finished = new Dictionary<int, Action>();
    private readonly HashSet<int> playing = new HashSet<int>();

    public TTUIEffectItem(Transform root)
    {
        foreach (UITweener tween in root.GetComponentsInChildren<UITweener>(true))
        {
            if (tween.tweenGroup == 0) continue;
            if (!steps.ContainsKey(tween.tweenGroup)) steps[tween.tweenGroup] = new List<UITweener>();
            steps[tween.tweenGroup].Add(tween);
        }
    }

    private List<UITweener> Step(int step)
    {
        List<UITweener> tweens;
        return steps.TryGetValue(step, out tweens) ? tweens : new List<UITweener>();
    }

    public void Play(int step) { Play(step, true); }

    /// <summary>Plays the step forward, or backward to its start (which hides what it showed).</summary>
    public void Play(int step, bool forward)
    {
        foreach (UITweener tween in Step(step)) tween.Play(forward);
        playing.Add(step);
    }

    /// <summary>Stops a (looping) step and puts it back to its start.</summary>
    public void Stop(int step)
    {
        playing.Remove(step);
        foreach (UITweener tween in Step(step))
        {
            tween.tweenFactor = 0f;
            tween.enabled = false;
        }
    }

    /// <summary>Puts the step back to its start so the next Play runs it again from the beginning.</summary>
    public void Reset(int step)
    {
        foreach (UITweener tween in Step(step))
        {
            tween.ResetToBeginning();
            tween.enabled = false;
        }
    }

    /// <summary>Calls back each time the step has finished playing.</summary>
    public void Finished(int step, Action callback)
    {
        finished[step] = callback;
    }

    /// <summary>Whether the step is not playing; it forgets a running play, so its end is not
    /// reported, and with reset also puts the step back to its start.</summary>
    public bool IsStepFinishedReset(int step, bool reset = false)
    {
        bool wasFinished = !playing.Remove(step);
        if (reset) Reset(step);
        return wasFinished;
    }

    /// <summary>Reports the steps whose tweens have all finished since they were played.</summary>
    internal void Tick()
    {
        foreach (int step in playing.ToArray())
        {
            if (Step(step).Any(t => t.enabled && t.gameObject.activeInHierarchy)) continue;
            playing.Remove(step);
            Action callback;
            if (finished.TryGetValue(step, out callback) && callback != null) callback();
        }
    }
}
