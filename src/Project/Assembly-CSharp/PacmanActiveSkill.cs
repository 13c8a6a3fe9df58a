/// <summary>
/// Three active skills: PointUp, MonsterSpdDown and PowerCookie.
/// </summary>
internal enum PacmanActiveSkill
{
	PointUp,
	MonsterSpdDown,
	PowerCookie,
}
