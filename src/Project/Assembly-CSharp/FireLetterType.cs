/// <summary>
/// Three locations stored as int: Possession 0, Hand 1 and River 2.
/// </summary>
public enum FireLetterType : int {
	Possession = 0,
	Hand,
	River
}
