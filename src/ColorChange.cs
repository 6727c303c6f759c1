/*
 * Extension method that turns a hex string such as "#RRGGBB" or "RRGGBBAA" into a Unity Color.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public static class ColorChange
    {
        public static Color ToColor(this string color)
        {
            if (color.StartsWith("#", StringComparison.InvariantCulture))
            {
                color = color.Substring(1);
            }

            if (color.Length == 6)
            {
                color = color + "FF";
            }

            uint icolor = Convert.ToUInt32(color, 16);
            float a = ((icolor & 0xff000000) >> 24) / 255f;
            float b = ((icolor & 0x00ff0000) >> 16) / 255f;
            float g = ((icolor & 0x0000ff00) >> 8) / 255f;
            float r = (icolor & 0x000000ff) / 255f;
            // Six-digit input gets alpha FF. Bytes are read from high to low, so the top byte
            // becomes red whatever the local names say: "#FF000080" gives (1, 0, 0, 0.502).
            return new Color(a, b, g, r);
        }
    }
