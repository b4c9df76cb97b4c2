// Stand-in for Unity's ColorUtility (math); written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Conversions between Color and HTML color strings.</summary>
    public static class ColorUtility
    {
        private static readonly Dictionary<string, string> NamedColors = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
        {
            { "red", "FF0000" },
            { "cyan", "00FFFF" },
            { "blue", "0000FF" },
            { "darkblue", "0000A0" },
            { "lightblue", "ADD8E6" },
            { "purple", "800080" },
            { "yellow", "FFFF00" },
            { "lime", "00FF00" },
            { "fuchsia", "FF00FF" },
            { "white", "FFFFFF" },
            { "silver", "C0C0C0" },
            { "grey", "808080" },
            { "gray", "808080" },
            { "black", "000000" },
            { "orange", "FFA500" },
            { "brown", "A52A2A" },
            { "maroon", "800000" },
            { "green", "008000" },
            { "olive", "808000" },
            { "navy", "000080" },
            { "teal", "008080" },
            { "aqua", "00FFFF" },
            { "magenta", "FF00FF" },
        };

        /// <summary>
        /// Parses "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" (alpha defaults to opaque) or a color name
        /// such as "red". Returns false and a clear color if the string is not understood.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }

            string hex;
            if (htmlString[0] == '#')
            {
                hex = htmlString.Substring(1);
            }
            else if (!NamedColors.TryGetValue(htmlString, out hex))
            {
                return false;
            }

            byte[] channels = new byte[] { 0, 0, 0, 255 };
            if (hex.Length == 3 || hex.Length == 4)
            {
                for (int i = 0; i < hex.Length; i++)
                {
                    int nibble;
                    if (!TryHexDigit(hex[i], out nibble))
                    {
                        return false;
                    }
                    channels[i] = (byte)(nibble * 17);
                }
            }
            else if (hex.Length == 6 || hex.Length == 8)
            {
                for (int i = 0; i < hex.Length / 2; i++)
                {
                    int high, low;
                    if (!TryHexDigit(hex[i * 2], out high) || !TryHexDigit(hex[i * 2 + 1], out low))
                    {
                        return false;
                    }
                    channels[i] = (byte)(high * 16 + low);
                }
            }
            else
            {
                return false;
            }

            color = new Color32(channels[0], channels[1], channels[2], channels[3]);
            return true;
        }

        /// <summary>"RRGGBB" in upper-case hex, without '#'.</summary>
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2", CultureInfo.InvariantCulture) + c.g.ToString("X2", CultureInfo.InvariantCulture)
                + c.b.ToString("X2", CultureInfo.InvariantCulture);
        }

        /// <summary>"RRGGBBAA" in upper-case hex, without '#'.</summary>
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return ToHtmlStringRGB(color) + c.a.ToString("X2", CultureInfo.InvariantCulture);
        }

        private static bool TryHexDigit(char ch, out int value)
        {
            if (ch >= '0' && ch <= '9')
            {
                value = ch - '0';
                return true;
            }
            if (ch >= 'a' && ch <= 'f')
            {
                value = ch - 'a' + 10;
                return true;
            }
            if (ch >= 'A' && ch <= 'F')
            {
                value = ch - 'A' + 10;
                return true;
            }
            value = 0;
            return false;
        }
    }
}
