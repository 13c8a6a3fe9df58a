namespace Solnelix.Models
{
	public enum PowerUpSuccessType
	{
		Success1 = 1,
		Success2 = 2,
		Success3 = 3,
		Success4 = 4,
	}
}
