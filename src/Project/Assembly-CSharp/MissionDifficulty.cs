/// <summary>
/// Mission difficulty levels numbered from 1 for easy to 4 for challenge.
/// </summary>
internal enum MissionDifficulty
{
	easy=1,
	normal=2,
	hard=3,
	challenge=4,
}
