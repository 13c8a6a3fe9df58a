public enum TLItemType
{
	Gift,
	Message,
	MessageAndGift,
}
