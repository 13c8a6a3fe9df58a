namespace Solnelix.Models
{
	public enum RANKING_ERROR
	{
		OK = 0,
		NOW_CALC = 1,
	}
}
