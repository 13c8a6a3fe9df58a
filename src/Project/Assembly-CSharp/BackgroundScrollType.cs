/// <summary>
/// Names four background scroll layers: far view, foreground, rail and mid view.
/// </summary>
public enum BackgroundScrollType
{
	TypeFarview,
	TypeForeground,
	TypeRail,
	TypeMidview
}
