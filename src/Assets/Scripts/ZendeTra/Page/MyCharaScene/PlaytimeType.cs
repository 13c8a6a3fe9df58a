using UnityEngine;

/// <summary>
/// どんなプレイのタイプか。文字列表示用に使用する。
/// </summary>
public class PlaytimeType
{
	/// <summary>
	/// 設定なし
	/// </summary>
	public const int NotSet = 0;
}
