namespace Solnelix.Models
{
	public enum BottomVisibility
	{
		Visible = 0,
		Hidden = 1,
	}
}
