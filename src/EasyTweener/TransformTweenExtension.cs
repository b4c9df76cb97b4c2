using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EasyTweener
{
    /// <summary>
    /// Tweens of a Transform's position, rotation and scale, of UI alpha and of a rolling number.
    /// Each reads its start value on its first running frame, reaches its end value after
    /// duration (eased by mode, or by a curve set with SetCustomCurve) and then calls onComplete
    /// once.
    /// </summary>
    public static class TransformTweenExtension
    {
        /// <summary>
        /// Tweens localScale to end.
        /// </summary>
        public static Tween DoScale(this Transform transform, Vector3 end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Vector3 start = Vector3.zero;
            return EasyTween.Instance.Play(transform, TweenValue.Scale, duration, mode, onComplete,
                () => start = transform.localScale,
                t => transform.localScale = Vector3.LerpUnclamped(start, end, t));
        }

        /// <summary>
        /// Tweens the world position to end.
        /// </summary>
        public static Tween DoTranslate(this Transform transform, Vector3 end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Vector3 start = Vector3.zero;
            return EasyTween.Instance.Play(transform, TweenValue.Position, duration, mode, onComplete,
                () => start = transform.position,
                t => transform.position = Vector3.LerpUnclamped(start, end, t));
        }

        /// <summary>
        /// Tweens localPosition to end.
        /// </summary>
        public static Tween DoLocalTranslate(this Transform transform, Vector3 end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Vector3 start = Vector3.zero;
            return EasyTween.Instance.Play(transform, TweenValue.Position, duration, mode, onComplete,
                () => start = transform.localPosition,
                t => transform.localPosition = Vector3.LerpUnclamped(start, end, t));
        }

        /// <summary>
        /// Turns the world rotation to end.
        /// </summary>
        public static Tween DoRotation(this Transform transform, Quaternion end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Quaternion start = Quaternion.identity;
            return EasyTween.Instance.Play(transform, TweenValue.Rotation, duration, mode, onComplete,
                () => start = transform.rotation,
                t => transform.rotation = Quaternion.SlerpUnclamped(start, end, t));
        }

        /// <summary>
        /// Turns the object by angle degrees about a world-space axis. With SetLoopTimes each
        /// pass starts again from the first pass's start, so 360 degrees looped spins on.
        /// </summary>
        public static Tween DoRotation(this Transform transform, float angle, Vector3 axis, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Quaternion start = Quaternion.identity;
            return EasyTween.Instance.Play(transform, TweenValue.Rotation, duration, mode, onComplete,
                () => start = transform.rotation,
                t => transform.rotation = Quaternion.AngleAxis(angle * t, axis) * start);
        }

        /// <summary>
        /// Turns localRotation to end.
        /// </summary>
        public static Tween DoLocalRotation(this Transform transform, Quaternion end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Quaternion start = Quaternion.identity;
            return EasyTween.Instance.Play(transform, TweenValue.Rotation, duration, mode, onComplete,
                () => start = transform.localRotation,
                t => transform.localRotation = Quaternion.SlerpUnclamped(start, end, t));
        }

        /// <summary>
        /// Turns the object by angle degrees about an axis of its own (local) space.
        /// </summary>
        public static Tween DoLocalRotation(this Transform transform, float angle, Vector3 axis, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Quaternion start = Quaternion.identity;
            return EasyTween.Instance.Play(transform, TweenValue.Rotation, duration, mode, onComplete,
                () => start = transform.localRotation,
                t => transform.localRotation = start * Quaternion.AngleAxis(angle * t, axis));
        }

        /// <summary>
        /// Stops the tweens running on this Transform (not those held by a sequence) where they
        /// are, without completing them.
        /// </summary>
        public static void StopAllTween(this Transform transform)
        {
            EasyTween.Instance.StopAllTween(transform, false);
        }

        /// <summary>
        /// Stops and clears the tweens running on this Transform (not those held by a sequence),
        /// without completing them.
        /// </summary>
        public static void StopAllTweenImmediately(this Transform transform)
        {
            EasyTween.Instance.StopAllTween(transform, true);
        }

        /// <summary>
        /// Fades the group's alpha to end.
        /// </summary>
        public static Tween DoAlpha(this CanvasGroup group, float end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            float start = 0f;
            return EasyTween.Instance.Play(group.transform, TweenValue.CanvasGroupAlpha, duration, mode, onComplete,
                () => start = group.alpha,
                t => group.alpha = Mathf.LerpUnclamped(start, end, t));
        }

        /// <summary>
        /// Fades the image colour's alpha to end, keeping its RGB.
        /// </summary>
        public static Tween DoAlpha(this Image image, float end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            float start = 0f;
            return EasyTween.Instance.Play(image.transform, TweenValue.ImageAlpha, duration, mode, onComplete,
                () => start = image.color.a,
                t =>
                {
                    Color color = image.color;
                    color.a = Mathf.LerpUnclamped(start, end, t);
                    image.color = color;
                });
        }

        /// <summary>
        /// Counts the text from one whole number to another.
        /// </summary>
        public static Tween DoNumberRoll(this TextMeshProUGUI text, int from, int to, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            return EasyTween.Instance.Play(text.transform, TweenValue.NumberRoll, duration, mode, onComplete,
                () => { },
                t => text.text = Mathf.RoundToInt(Mathf.LerpUnclamped(from, to, t)).ToString());
        }
    }
}
