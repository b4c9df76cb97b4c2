// Stand-in for Unity's ColorUtility (math); written for this project, not the engine's code.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Conversions between Color and HTML color strings.</summary>
    public static class ColorUtility
    {
        /// <summary>"RRGGBB" in upper-case hex, without '#'.</summary>
        public static string ToHtmlStringRGB(Color color)
        {
            return ToHex(color.r) + ToHex(color.g) + ToHex(color.b);
        }

        /// <summary>A channel as a byte (0-1 clamped, times 255, rounded) in two hex digits.</summary>
        private static string ToHex(float value)
        {
            return ((byte)Math.Round(Mathf.Clamp01(value) * 255f)).ToString("X2", CultureInfo.InvariantCulture);
        }
    }
}
