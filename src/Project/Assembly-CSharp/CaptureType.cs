/// <summary>
/// Capture context codes; FriendList is -1, Chat starts at 0 and Custom is 99.
/// </summary>
public enum CaptureType {
	FriendList = -1,
	Chat = 0,
	Matching,
	SelectColor,
	Custom = 99,
}
