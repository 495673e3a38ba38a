// Stand-in for NGUI's tween kinds: TweenAlpha (widget alpha), TweenPosition (local position), TweenScale (local scale), TweenTransform (between two transforms).
using System;
using UnityEngine;

/// <summary>Tweens the alpha of the UIWidget on its object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    [NonSerialized] UIWidget widget;
    [NonSerialized] float ownAlpha = 1f;

    /// <summary>The widget's alpha (a value of its own when the object has no widget).</summary>
    public float value
    {
        get { if (widget == null) widget = GetComponent<UIWidget>(); return widget != null ? widget.alpha : ownAlpha; }
        set { if (widget == null) widget = GetComponent<UIWidget>(); if (widget != null) widget.alpha = value; else ownAlpha = value; }
    }

    protected override void OnUpdate(float v, bool isFinished) => value = from + (to - from) * v;
}

/// <summary>Tweens the object's local position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float v, bool isFinished) => transform.localPosition = Vector3.LerpUnclamped(from, to, v);
}

/// <summary>Tweens the object's local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float v, bool isFinished) => transform.localScale = Vector3.LerpUnclamped(from, to, v);
}

/// <summary>Tweens the object's position, z rotation and local scale from one transform's to another's.</summary>
public class TweenTransform : UITweener
{
    public Transform from, to;

    protected override void OnUpdate(float v, bool isFinished)
    {
        if (from == null || to == null) return;
        transform.position = Vector3.LerpUnclamped(from.position, to.position, v);
        float a = from.eulerAngles.z, b = to.eulerAngles.z;
        float d = ((b - a) % 360f + 540f) % 360f - 180f;   // the shorter way round
        transform.rotation = Quaternion.Euler(0f, 0f, a + d * v);
        transform.localScale = Vector3.LerpUnclamped(from.localScale, to.localScale, v);
    }
}
