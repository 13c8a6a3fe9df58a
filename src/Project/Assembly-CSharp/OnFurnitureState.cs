/// <summary>
/// Furniture handling states 0 to 5, from CREATE through three MOVE_ area states and WAIT to
/// DESTROY.
/// </summary>
public enum OnFurnitureState
{
	CREATE = 0,
	MOVE_DESTROYAREA = 1,
	MOVE_OKAREA = 2,
	MOVE_BUTAREA = 3,
	WAIT = 4,
	DESTROY = 5
}
