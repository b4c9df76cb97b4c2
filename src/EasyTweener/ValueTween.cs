using System;
using UnityEngine;
using UnityEngine.Events;

namespace EasyTweener
{
    /// <summary>
    /// Tweens any value reached through a getter and a setter.
    /// </summary>
    public static class ValueTween
    {
        /// <summary>
        /// Moves the value from what getter returns on the tween's first running frame to end over
        /// duration, handing each step to setter. T is float, int (rounded) or Vector3; eased
        /// progress beyond 0..1 (overshooting modes and curves) carries the value past its ends.
        /// </summary>
        public static Tween To<T>(Func<T> getter, Action<T> setter, T end, float duration,
            TweenMode mode = TweenMode.Normal, UnityAction onComplete = null)
        {
            Func<T, T, float, T> lerp = getLerp<T>();
            if (lerp == null)
            {
                throw new NotSupportedException("ValueTween.To does not tween " + typeof(T).Name);
            }
            T start = default(T);
            return EasyTween.Instance.Play(null, TweenValue.Value, duration, mode, onComplete,
                () => start = getter(),
                t => setter(lerp(start, end, t)));
        }

        /// <summary>
        /// The unclamped interpolation of T, or null for a type that is not tweened.
        /// </summary>
        private static Func<T, T, float, T> getLerp<T>()
        {
            object lerp = null;
            if (typeof(T) == typeof(float))
            {
                lerp = new Func<float, float, float, float>(Mathf.LerpUnclamped);
            }
            else if (typeof(T) == typeof(int))
            {
                lerp = new Func<int, int, float, int>((a, b, t) => Mathf.RoundToInt(Mathf.LerpUnclamped(a, b, t)));
            }
            else if (typeof(T) == typeof(Vector3))
            {
                lerp = new Func<Vector3, Vector3, float, Vector3>(Vector3.LerpUnclamped);
            }
            return (Func<T, T, float, T>)lerp;
        }
    }
}
