/// <summary>
/// Placement choices for a line: Top, Bottom or Center.
/// </summary>
public enum LinePosition
{
	Top,
	Bottom,
	Center,
}
