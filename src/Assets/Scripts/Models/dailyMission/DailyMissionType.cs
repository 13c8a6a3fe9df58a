namespace Solnelix.Models
{
	public enum DailyMissionType
	{
		Mission = 1,
		Gift = 2,
		Yell = 3,
	}
}
