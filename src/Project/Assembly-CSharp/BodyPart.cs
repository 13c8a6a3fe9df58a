/// <summary>
/// Seven body parts: face, hair, hat, leg, arm, body top and bottom.
/// </summary>
public enum BodyPart
{
	Face,
	Hair,
	Hat,
	Leg,
	Arm,
	BodyTop,
	BodyBottom
}
