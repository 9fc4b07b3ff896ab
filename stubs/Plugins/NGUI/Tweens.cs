// Stand-in for NGUI's tweens (UITweener and TweenPosition/Scale/Alpha/Height/Width/Fill): a small
// replacement written for this project, not the real NGUI library. A tween runs while enabled: each
// Update moves its factor by the frame's unscaled time / duration (scaled time if ignoreTimeScale is
// off), applies the value linearly between from and to, and at the end disables itself and runs
// onFinished. A tween starts stopped: Awake disables it unless a Play came first (a scene's "play on
// start" is a Play call by whoever builds the scene), so scene-wired onFinished handlers do not fire
// by themselves. from/to are not taken from the object: they are the defaults below until set.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public int tweenGroup;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private int mSign = 1;
    private bool mPlayed;

    /// <summary>The way the tween plays (or last played): Forward or Reverse.</summary>
    public Direction direction { get { return mSign < 0 ? Direction.Reverse : Direction.Forward; } }

    protected void Awake()
    {
        if (!mPlayed) enabled = false;
    }

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        mFactor = duration > 0f ? mFactor + mSign * delta / duration : (mSign > 0 ? 1f : 0f);
        bool finished = mSign > 0 ? mFactor >= 1f : mFactor <= 0f;
        if (mFactor > 1f) mFactor = 1f;
        if (mFactor < 0f) mFactor = 0f;
        Sample(mFactor, finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    public void Play(bool forward)
    {
        mSign = forward ? 1 : -1;
        mPlayed = true;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Puts the tween at the start of its current direction (from when forward, to when reversed).</summary>
    public void ResetToBeginning()
    {
        mFactor = mSign < 0 ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(factor < 0f ? 0f : factor > 1f ? 1f : factor, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void AddOnFinished(EventDelegate del) { onFinished.Add(del); }

    public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }

    /// <summary>Gets or adds the tween on the object and plays it forward from factor 0.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.mFactor = 0f;
        tween.Play(true);
        return tween;
    }

    protected static float Lerp(float from, float to, float f) { return f >= 1f ? to : from + (to - from) * f; }

    protected static Vector3 Lerp(Vector3 from, Vector3 to, float f) { return f >= 1f ? to : from + (to - from) * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = tween.value;
        tween.to = pos;
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = tween.value;
        tween.to = scale;
        return tween;
    }
}

/// <summary>Fades the UIWidget, or else the UIPanel, on the same object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 0f;
    public float to = 1f;
    private float mValue = 1f;

    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) return widget.alpha;
            UIPanel panel = GetComponent<UIPanel>();
            return panel != null ? panel.alpha : mValue;
        }
        set
        {
            mValue = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) { widget.alpha = value; return; }
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null) panel.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }
}

/// <summary>Sizes the UIWidget on the same object.</summary>
public class TweenHeight : UITweener
{
    public int from;
    public int to;
    private int mValue;

    public int value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.height : mValue; }
        set { mValue = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.height = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = (int)System.Math.Round(Lerp(from, to, factor)); }
}

public class TweenWidth : UITweener
{
    public int from;
    public int to;
    private int mValue;

    public int value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.width : mValue; }
        set { mValue = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = (int)System.Math.Round(Lerp(from, to, factor)); }
}

/// <summary>Fills the UIBasicSprite (UISprite) on the same object.</summary>
public class TweenFill : UITweener
{
    public float from = 0f;
    public float to = 1f;
    private float mValue;

    public float value
    {
        get { UIBasicSprite s = GetComponent<UIBasicSprite>(); return s != null ? s.fillAmount : mValue; }
        set { mValue = value; UIBasicSprite s = GetComponent<UIBasicSprite>(); if (s != null) s.fillAmount = value; }
    }

    /// <summary>How far the fill is from 'from' towards 'to', 0..1 (the power bar reads it as the throw's share of
    /// the maximum force). 0 when from equals to.</summary>
    public float PercentOfMax
    {
        get
        {
            if (to == from) return 0f;
            float p = (value - from) / (to - from);
            return p < 0f ? 0f : p > 1f ? 1f : p;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }
}
