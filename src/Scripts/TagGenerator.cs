using System.Text;

/// <summary>
/// タイマーなどの名前にするランダムな英数字
/// </summary>
public static class TagGenerator
{
	private const string CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string Generate(int length)
	{
		var sb = new StringBuilder(length);
		for (int i = 0; i < length; i++)
		{
			sb.Append(CHARS[UnityEngine.Random.Range(0, CHARS.Length)]);
		}
		return sb.ToString();
	}
}
