using System;
using UnityEngine;

namespace Beltelio.Util {
  public static class ColorUtil {
    // convert hexadecimal color code to Color
    public static Color HexToColor(string colorCode) {
      // Expects at least six hex digits without '#'. Extra digits are ignored and alpha is 1, so
      // FF8000 gives (1, 0.502, 0).
      float r = (float)Convert.ToUInt32(colorCode.Substring(0, 2), 16) / 0xFF;
      float g = (float)Convert.ToUInt32(colorCode.Substring(2, 2), 16) / 0xFF;
      float b = (float)Convert.ToUInt32(colorCode.Substring(4, 2), 16) / 0xFF;
      return new Color(r, g, b);
    }

    // convert r, g, b, a to Color
    public static Color RGBAToColor(int r, int g, int b, int a) {
      float rf = r / 255.0f;
      float gf = g / 255.0f;
      float bf = b / 255.0f;
      float af = a / 255.0f;

      return new Color(rf, gf, bf, af);
    }

    //convert Color32 to hexadecimal string
    public static string ColorToHex(Color32 color) {
      // Eight uppercase digits in RRGGBBAA order. HexToColor reads back only the first six.
      string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
      return hex;
    }
  }
}
