/*
 * Measures and cuts strings by display width, counting characters up to 0x80 and half-width forms
 * as one byte and all others as two. SubstringInByte cuts a string to a byte budget and can pull
 * the following kinsoku characters onto the line through TextWrap. AutoReturn repeats that cut to
 * break text into lines. ConvWrapText re-wraps a UILabel's text so that no line starts with a
 * kinsoku character.
 */
using UnityEngine;
using System;

public static class TextUtils
{
	/// <summary>
	/// Default key set used by TextWrap, and the set that ConvWrapText keeps off the start of
	/// lines.
	/// </summary>
	public static string kinsokuStr = "、。）」』ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
	public static bool IsChar2Byte(char c)
	{
		// Two bytes unless the code is at most 0x80, exactly 0xF8F0, in 0xFF61 to 0xFF9F, or in
		// 0xF8F1 to 0xF8F3.
		return !(
			/* 半角文字 */
			c <= 0x80
			/* ￨ or 半角＞ */
			|| c == 0xF8F0
			/* 半角記号 / 半角英数字 */
			|| (c >= 0xFF61 && c < 0xFFA0)
			/* 私用領域文字 */
			|| (c >= 0xF8F1 && c < 0xF8F4)
			);
	}

	public static string DateFormat()
	{
		return string.Format("yyyy/MM/dd");
	}

	public static string TimeFormat()
	{
		return string.Format("HH:mm");
	}

	/// <summary>
	/// Null counts as 0; "aあ" counts 1 + 2 = 3.
	/// </summary>
	public static int GetByteCount(this string self)
	{
		int count = 0;
		if (self == null)
		{
			return count;
		}

		for (int i = 0; i < self.Length; i++)
		{
			if (IsChar2Byte(self[i]))
			{
				count += 1;
			}
			count += 1;
		}
		return count;
	}

	/// <summary>
	/// Keeps characters while the running count stays within byteCount. For "abあ" with a budget of
	/// 3, a and b fit for a count of 2, and あ would make 4, so the result is "ab". With wrap set,
	/// TextWrap then appends characters from the cut point that are in keys, so the result can
	/// exceed byteCount.
	/// </summary>
	public static string SubstringInByte(this string self, int byteCount, bool wrap, string keys)
	{
		string str = string.Empty;
		if (self == null) return str;

		int strCount = 0;
		int len = self.Length;
		for (int i = 0; i < len; i++)
		{
			char c = self[i];
			if (IsChar2Byte(c))
			{
				strCount += 1;
			}
			strCount += 1;

			if (strCount > byteCount)
			{
				if (wrap)
				{
					str += TextWrap(i, self, keys);
				}
				break;
			}else
			{
				str += c;
			}
		}
		return str;
	}

	/// <summary>
	/// Collects the run of characters from start onward that all appear in keys, stopping at the
	/// first that does not. Null or empty keys fall back to kinsokuStr.
	/// </summary>
	private static string TextWrap(int start, string src, string keys)
	{
		if (keys == null || keys == string.Empty)
		{
			keys = kinsokuStr;
		}

		string str = string.Empty;
		if (src == null) return str;

		int keyLen = keys.Length;
		int srcLen = src.Length;
		for (int j = start; j < srcLen; j++)
		{
			int k;
			for (k = 0; k < keyLen; k++)
			{
				if (keys[k].Equals(src[j]))
				{
					str += src[j];
					break;
				}
			}
			if (k == keyLen) break;
		}
		return str;
	}

	public static string SafeSubstringInByte(this string self, int byteCount, bool wrap, string keys)
	{
		// Returns self unchanged when it already fits within byteCount.
		return byteCount < self.GetByteCount() ? self.SubstringInByte(byteCount, wrap, keys) : self;
	}
	
	public static string ConvWrapText(UILabel label, string orgText)
	{
		string str1 = orgText;
		string str2 = string.Empty;

		// When the label cannot wrap the text, its current text is used for the comparison; if
		// wrapping changes nothing, the original text is returned.
		if (!label.Wrap(str1, out str2))
		{
			str2 = label.text;
		}
		if (str2.Equals(str1))
		{
			return str1;
		}
		
		// Loops until a full pass leaves the label's wrapping unchanged. Each pass wraps every
		// source line; where a wrapped line would start with a kinsoku character, the previous
		// line's last character is moved down to join it.
		string str5 = str1.Replace("\r\n", "\n");
		while (true)
		{
			string[] src = str5.Split(new char[] { '\n' });
			string str3 = string.Empty;
			string s = string.Empty;
			int length = src.Length;
			for (int i = 0; i < length; i++)
			{
				if (i > 0)
				{
					s += "\n";
				}
				string str6 = src[i];
				if (!label.Wrap(str6, out str3))
				{
					str3 = str6;
				}
				if (str3.Equals(str6))
				{
					s += str6;
				}else
				{
					string[] strArray = str3.Split(new char[] { '\n' });
					string str7 = string.Empty;
					int num4 = strArray.Length;
					for (int j = 0; j < num4; j++)
					{
						string str8 = strArray[j];
						string str9 = str8[0].ToString();
						if (str7.Length > 0 && kinsokuStr.IndexOf(str9) >= 0)
						{
							string str10 = str7.Substring(str7.Length - 1, 1);
							str7 = str7.Substring(0, str7.Length - 1);
							str8 = str10 + str8;
						}
						if (str7.Length > 0)
						{
							str7 += "\n";
						}
						str7 += str8;
					}
					s = s + str7;
				}
			}
			str5 = s;
			if (!label.Wrap(str5, out str3))
			{
				str3 = str5;
			}
			if (str5.Equals(str3))
			{
				break;
			}
		}
		return str5;
	}

	public static string AutoReturn(string src, int colMax, bool wrap, string keys, bool trunc = false, int lineMax = 1, string rep = "")
	{
		// colMax counts double-byte columns, so a colMax of 10 allows 20 bytes per line.
		int byteCount = colMax * 2; //1行の最大byte数
		int lineCount = 0; //現在何行目か
		string str = string.Empty; //出力文字列
		string str2 = src;
		string str3 = str2.SubstringInByte(byteCount, wrap, keys);
		if (src == null) return str;

		while (str3.Length != 0)
		{
			lineCount++;
			str += str3;
			// This chunk consumed the rest of the text, so no newline follows it.
			if (str3.Length == str2.Length) break;
			// After lineMax lines with trunc set, the final character is replaced by rep.
			if (trunc && lineCount == lineMax)
			{
				str = str.Substring(0, str.Length - 1);
				str += rep;
				break;
			}
			str += "\n";
			// Continues with the text after this chunk, including any characters that TextWrap
			// pulled in.
			str2 = str2.Substring(str3.Length);
			str3 = str2.SubstringInByte(byteCount, wrap, keys);
		}
		return str;
	}
}
