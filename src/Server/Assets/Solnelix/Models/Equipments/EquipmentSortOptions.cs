using System;

/// <summary>
/// アイテムのソートタイプ
/// 加算フラグメント
/// </summary>
[Flags]
public enum EquipmentSortOptions {
	Get     = 0x0001,				// 取得
	Rare    = 0x0002,				// レア度
	Level   = 0x0004,				// レベル
	Series = 0x0008,				// シリーズ
	BonusHP = 0x0010,				// HPボーナス

	/// <summary>
	/// Direction bits can be OR-ed with a key, e.g. Rare | Descending is 0x0042.
	/// </summary>
	Ascending = 0x0020,				// 昇順
	Descending = 0x0040,			// 降順
}
