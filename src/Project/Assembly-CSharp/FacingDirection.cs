/// <summary>
/// Values are multiples of 90, one per direction, with RIGHT at 0.
/// </summary>
public enum FacingDirection
{
    UP = 270,
    DOWN = 90,
    LEFT = 180,
    RIGHT = 0 // default value is RIGHT
}
