using System;
using System.Collections;
using EasyTweener;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The UI's stock animations, all on unscaled time so they play while the game is paused or
/// slowed. The IEnumerator ones run as coroutines of the caller, so stopping the caller's
/// coroutines stops them; the TweenMove ones are EasyTweener tweens that run on their own.
/// </summary>
public static class UIAnimation
{
    private const float ScaleDuration = 0.2f;
    private const float BounceDuration = 0.25f;

    /// <summary>
    /// How much bigger than its original scale a bouncing object grows at the peak.
    /// </summary>
    private const float BounceGrowth = 0.3f;

    /// <summary>
    /// Show: pops the object up from nothing to originScale, overshooting a little before it
    /// settles. Hide: shrinks it from its current scale to nothing.
    /// </summary>
    public static IEnumerator Scale(bool show, Vector3 originScale, Transform t)
    {
        Vector3 start = show ? Vector3.zero : t.localScale;
        Vector3 end = show ? originScale : Vector3.zero;
        TweenMode mode = show ? TweenMode.Resilience : TweenMode.Smooth;
        t.localScale = start;
        yield return play(ScaleDuration, p => t.localScale = Vector3.LerpUnclamped(start, end, TweenModeLerp.Lerp(mode, p)));
    }

    /// <summary>
    /// Moves the object's world position straight to target at speed units a second.
    /// </summary>
    public static IEnumerator FlyTo(Transform t, Vector3 target, float speed)
    {
        while (t.position != target)
        {
            yield return null;
            t.position = Vector3.MoveTowards(t.position, target, speed * Time.unscaledDeltaTime);
        }
    }

    /// <summary>
    /// Swells the object briefly and brings it back to originScale.
    /// </summary>
    public static IEnumerator Bounce(Transform t, Vector3 originScale)
    {
        yield return play(BounceDuration, p => t.localScale = originScale * (1f + BounceGrowth * Mathf.Sin(Mathf.PI * p)));
        t.localScale = originScale;
    }

    /// <summary>
    /// Floats the object distance units along dir while the group fades out over duration.
    /// At the end the group stays transparent and the object goes back to where it started, so
    /// the caller only has to restore the alpha before showing it again.
    /// </summary>
    public static IEnumerator FloatOut(Transform t, CanvasGroup group, Vector3 dir, float duration, int distance)
    {
        Vector3 start = t.localPosition;
        yield return play(duration, p =>
        {
            t.localPosition = start + dir * (distance * TweenModeLerp.Lerp(TweenMode.Parabola, p));
            group.alpha = 1f - p;
        });
        t.localPosition = start;
    }

    /// <summary>
    /// Tweens localPosition to target, eased smoothly or by the named curve.
    /// </summary>
    public static void TweenMoveLocalPosition(Transform t, Vector3 target, float duration, string curveKey = null, UnityAction onComplete = null)
    {
        setUp(t.DoLocalTranslate(target, duration, TweenMode.Smooth, onComplete), curveKey);
    }

    /// <summary>
    /// Tweens localScale.x to x, keeping y and z.
    /// </summary>
    public static void TweenMoveLocalScaleX(Transform t, float x, float duration, UnityAction onComplete = null)
    {
        Vector3 scale = t.localScale;
        scale.x = x;
        setUp(t.DoScale(scale, duration, TweenMode.Smooth, onComplete), null);
    }

    /// <summary>
    /// Tweens localScale.y to y, keeping x and z, eased smoothly or by the named curve.
    /// </summary>
    public static void TweenMoveLocalScaleY(Transform t, float y, float duration, string curveKey = null, UnityAction onComplete = null)
    {
        Vector3 scale = t.localScale;
        scale.y = y;
        setUp(t.DoScale(scale, duration, TweenMode.Smooth, onComplete), curveKey);
    }

    /// <summary>
    /// Tweens the layout element's preferred height to height.
    /// </summary>
    public static void TweenMovePreferredHeight(LayoutElement element, float height, float duration)
    {
        setUp(ValueTween.To(() => element.preferredHeight, v => element.preferredHeight = v, height, duration, TweenMode.Smooth), null);
    }

    private static void setUp(Tween tween, string curveKey)
    {
        tween.SetIsUnscaleTime(true);
        if (curveKey != null)
        {
            tween.SetCustomCurve(curveKey);
        }
    }

    /// <summary>
    /// Calls step with the progress (0..1) once a frame, from the next frame on, until duration
    /// seconds of unscaled time have passed; the last call gets exactly 1.
    /// </summary>
    private static IEnumerator play(float duration, Action<float> step)
    {
        float timer = 0f;
        while (timer < duration)
        {
            yield return null;
            timer += Time.unscaledDeltaTime;
            step(Mathf.Clamp01(timer / duration));
        }
    }
}
