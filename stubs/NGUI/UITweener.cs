// Stand-in for NGUI's UITweener: a tween that runs a factor 0..1 over its duration (after a delay), shapes it by method and curve, applies it, and calls onFinished at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, BounceIn }
    /// <summary>Once stops at the end; Loop starts over; PingPong turns back at each end. Only Once ends (onFinished).</summary>
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Maps the shaped factor to the value applied; linear 0..1 by default.</summary>
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [NonSerialized] float factor;
    [NonSerialized] int direction = 1;
    [NonSerialized] bool begun;
    [NonSerialized] float delayLeft;

    /// <summary>Applies the tween at the sampled value (0 at the start, 1 at the end; the curve may go beyond).</summary>
    protected abstract void OnUpdate(float value, bool isFinished);

    void Update()
    {
        float dt = Time.deltaTime;
        if (!begun) { begun = true; delayLeft = delay; }
        if (delayLeft > 0f)
        {
            delayLeft -= dt;
            if (delayLeft > 0f) return;
            dt = -delayLeft;
            delayLeft = 0f;
        }
        factor = duration > 0f ? factor + direction * dt / duration : (direction > 0 ? 1f : 0f);
        bool done = direction > 0 ? factor >= 1f : factor <= 0f;
        factor = Mathf.Clamp01(factor);
        Sample(factor, done);
        if (done && style != Style.Once)
        {
            if (style == Style.Loop) factor = 0f;
            else direction = -direction;
            return;
        }
        if (done)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Sample(float f, bool isFinished)
    {
        float v = Shape(f);
        if (animationCurve != null) v = animationCurve.Evaluate(v);
        OnUpdate(v, isFinished);
    }

    float Shape(float f)
    {
        switch (method)
        {
            case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
            case Method.BounceIn: return 1f - BounceOut(1f - f);
            default: return f;
        }
    }

    /// <summary>Falls to 1 and bounces back three times, each bounce lower.</summary>
    static float BounceOut(float t)
    {
        const float k = 7.5625f, d = 2.75f;
        if (t < 1f / d) return k * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
        t -= 2.625f / d;
        return k * t * t + 0.984375f;
    }

    /// <summary>Goes back to the start of the current direction (and its delay) and applies that point.</summary>
    public void ResetToBeginning()
    {
        begun = false;
        factor = direction > 0 ? 0f : 1f;
        Sample(factor, false);
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    /// <summary>Runs on from the current point toward the end (forward) or the start (reverse).</summary>
    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }

    /// <summary>Makes the callback the only one run when the tween ends.</summary>
    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);
}
