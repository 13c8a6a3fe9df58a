using System.Linq;

/// <summary>
/// 文字列の小さな補助
/// </summary>
public static class HelperScript
{
    /// <summary>区切り文字で分け、前後の空白と改行を除いた空でない要素を返す</summary>
    public static string[] GetArrayStringListFrom(string text, char separator)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new string[0];
        }
        return text.Split(separator).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
    }
}
