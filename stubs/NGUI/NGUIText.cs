// Stand-in for NGUI's NGUIText: text measuring with a plain metric (ASCII half a font size wide, others a full one).
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public static int fontSize = 16;
	public static int regionWidth = 1000000;
	public static int maxLines;

	static float CharWidth(char c) { return c < 0x80 ? fontSize * 0.5f : fontSize; }

	public static Vector2 CalculatePrintedSize(string text)
	{
		string wrapped;
		WrapText(text, out wrapped);
		float w = 0f;
		var lines = wrapped.Split('\n');
		foreach (var line in lines)
		{
			float lw = 0f;
			foreach (var c in line) lw += CharWidth(c);
			w = Mathf.Max(w, lw);
		}
		return new Vector2(w, string.IsNullOrEmpty(text) ? 0f : lines.Length * fontSize);
	}

	// Breaks lines that are wider than regionWidth; false when more than maxLines are needed (the rest is cut).
	public static bool WrapText(string text, out string final)
	{
		var sb = new StringBuilder();
		int lines = 1;
		float x = 0f;
		bool fits = true;
		foreach (var c in text ?? "")
		{
			float cw = c == '\n' ? 0f : CharWidth(c);
			if (c == '\n' || (x > 0f && x + cw > regionWidth))
			{
				if (maxLines > 0 && lines == maxLines) { fits = false; break; }
				sb.Append('\n');
				lines++;
				x = 0f;
				if (c == '\n') continue;
			}
			sb.Append(c);
			x += cw;
		}
		final = sb.ToString();
		return fits;
	}

	public static Color ParseColor(string text, int offset)
	{
		return new Color(Hex(text, offset) / 255f, Hex(text, offset + 2) / 255f, Hex(text, offset + 4) / 255f);
	}

	static int Hex(string text, int at)
	{
		int v;
		return text != null && at + 2 <= text.Length && int.TryParse(text.Substring(at, 2), System.Globalization.NumberStyles.HexNumber, null, out v) ? v : 0;
	}
}
