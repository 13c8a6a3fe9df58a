/// <summary>
/// Kinds of line entry: Message, Gift, AddFriend and FriendReq.
/// </summary>
public enum ComuLineType
{
	Message,
	Gift,
	AddFriend,
	FriendReq,
}
