/*
 * Maps raw progress to an eased factor after clamping it to 0..1; modes without a case, such as
 * Normal, stay linear.
 */
using LY;

using UnityEngine;

namespace EasyTweener
{

    internal static class TweenModeLerp
    {
        public static float Lerp(TweenMode mode, float t, AnimationCurve curve = null)
        {
            var lerp = Mathf.Clamp01(t);

            switch (mode)
            {
                case TweenMode.Custom:
                    if (curve != null)
                    {
                        lerp = curve.Evaluate(lerp);
                    }
                    break;
                case TweenMode.Smooth:
                    lerp = lerp.smoothLerp();
                    break;
                case TweenMode.Parabola:
                    // Ease-out 2t - t², so t = 0.5 gives 0.75.
                    lerp = -lerp * lerp + 2 * lerp;
                    break;
                case TweenMode.Resilience:
                    // Overshoots: t = 0.5 gives 0.975, the value peaks near 1.107 around t = 0.76,
                    // and it returns to 1 at t = 1.
                    lerp += 1.9f * lerp * (1 - lerp);
                    break;
                case TweenMode.Constant:
                    lerp = 1;
                    break;
            }

            return lerp;
        }
    }
}
