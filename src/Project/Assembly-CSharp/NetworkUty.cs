using System;
using System.Text;

/// <summary>
/// RC4 of the Yahoo! tokens kept on the device: the text's UTF-8 bytes are ciphered with m_rc4Key and kept as Base64.
/// </summary>
public static class NetworkUty
{
	public static byte[] m_rc4Key;

	public static string EncryptRc4Text(string text)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		return Convert.ToBase64String(Rc4(Encoding.UTF8.GetBytes(text)));
	}

	public static string DecryptRc4Text(string text)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		return Encoding.UTF8.GetString(Rc4(Convert.FromBase64String(text)));
	}

	static byte[] Rc4(byte[] data)
	{
		if (m_rc4Key == null || m_rc4Key.Length == 0) throw new InvalidOperationException("RC4 key is not set.");

		var s = new byte[256];
		for (int i = 0; i < 256; i++) s[i] = (byte)i;
		for (int i = 0, j = 0; i < 256; i++)
		{
			j = (j + s[i] + m_rc4Key[i % m_rc4Key.Length]) & 0xFF;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
		}

		var result = new byte[data.Length];
		for (int n = 0, i = 0, j = 0; n < data.Length; n++)
		{
			i = (i + 1) & 0xFF;
			j = (j + s[i]) & 0xFF;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
			result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 0xFF]);
		}
		return result;
	}
}
