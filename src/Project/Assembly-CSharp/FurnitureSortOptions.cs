/// <summary>
/// Furniture sort keys and directions, each a distinct bit, so a key and a direction OR together
/// without clashing, e.g. PRICE | DES = 72.
/// </summary>
public enum FurnitureSortOptions
{
	ID = 1, 
	PLACED = 2, 
	RARITY = 4, 
	PRICE = 8, 
	ASC = 32, 
	DES = 64
}
