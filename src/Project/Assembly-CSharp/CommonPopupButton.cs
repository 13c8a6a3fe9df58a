/// <summary>
/// Three popup button styles: Yellow, Normal and Attention.
/// </summary>
public enum CommonPopupButton
{
	Yellow,
	Normal,
	Attention,
}
