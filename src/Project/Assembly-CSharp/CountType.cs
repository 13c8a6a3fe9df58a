/// <summary>
/// Three counting modes: Full, Normal and Reverse.
/// </summary>
public enum CountType {
	Full,
	Normal,
	Reverse
}
