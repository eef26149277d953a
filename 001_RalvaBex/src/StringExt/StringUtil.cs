/*
 * Parses hex colour strings into Unity colours and adds an ordinal prefix test; both are static
 * helpers with no shared state.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace StringExt
{
    public static class StringUtil
    {
        /// <summary>
        /// Reads "#RRGGBB" or "#RRGGBBAA" (the '#' is optional).
        /// </summary>
        public static bool TryParseHexToColor(string hex, out Color color)
        {
            color = default(Color);
            if (hex == null)
                return false;
            if (hex.StartsWith("#"))
                hex = hex.Substring(1);
            uint value;
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                return false;
            // Six digits get an opaque alpha byte appended, so "#FF8000" becomes 0xFF8000FF and
            // yields r 1, g 128/255, b 0, a 1; eight digits keep their own alpha in the low byte.
            if (hex.Length == 6)
                value = (value << 8) | 0xFF;
            color = new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }

        /// <summary>
        /// Ordinal comparison, without culture rules.
        /// </summary>
        public static bool StartsWithFast(this string value, string prefix)
        {
            return value.StartsWith(prefix, StringComparison.Ordinal);
        }
    }
}
