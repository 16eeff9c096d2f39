// Stand-in for LeanTween's LTDescr: one running tween and the options chained on it.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject gameObject;
    readonly float time;
    readonly Func<Action<float>> begin;
    Action<float> apply;
    float passed, delay;
    bool ignoreTimeScale;
    Action onComplete;

    internal LTDescr(GameObject gameObject, float time, Func<Action<float>> begin)
    {
        this.gameObject = gameObject;
        this.time = time;
        this.begin = begin;
    }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
    // The stand-in's curves hold no keys to shape the ratio with, so the tween stays linear.
    public LTDescr setEase(AnimationCurve easeCurve) { return this; }

    // One frame: wait out the delay, take the start value, move toward the target; at the end, finish.
    internal void update()
    {
        if (gameObject == null) { LeanTween.remove(this); return; }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
        }
        if (apply == null) apply = begin();
        passed += dt;
        float ratio = time > 0f ? Mathf.Min(passed / time, 1f) : 1f;
        apply(ratio);
        if (ratio < 1f) return;
        LeanTween.remove(this);
        if (onComplete != null) onComplete();
    }
}
