using System;
using Solnelix.Models;

/// <summary>
/// ギフト送信確認ポップアップに渡す内容
/// </summary>
public class SendGiftInfo
{
	public GameItemType ItemType { get; private set; }
	public object Item { get; private set; }
	public PlayerInfoSlim Profile { get; private set; }
	public AvatarAppearance Appearance { get; private set; }
	public Action OKAction { get; set; }
	public Action CancelAction { get; set; }

	public SendGiftInfo(GameItemType itemType, object item, PlayerInfoSlim profile, AvatarAppearance appearance)
	{
		ItemType = itemType;
		Item = item;
		Profile = profile;
		Appearance = appearance;
	}
}
