/// <summary>
/// Five field states: Normal, Selecting, Hiding, Moving and Refreshing.
/// </summary>
public enum FieldStatus
{
	Normal,
	Selecting,
	Hiding,
	Moving,
	Refreshing,

}
