namespace Solnelix.Models
{
	public enum FurniturePanelType
	{
		FLOOR_FURNITURE = 1,
		WALL_FURNITURE = 2,
		MAT = 3,
		WINDOW = 4,
	}
}
