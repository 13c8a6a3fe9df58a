/// <summary>
/// Day relative to today; Empty is 0, then Yesterday, Today and Tomorrow.
/// </summary>
public enum DayType {
	Empty = 0,
	Yesterday,
	Today,
	Tomorrow,
}
