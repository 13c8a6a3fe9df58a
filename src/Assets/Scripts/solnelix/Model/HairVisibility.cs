namespace Solnelix.Models
{
	public enum HairVisibility
	{
		Visible = 0,
		FrontHairVisible = 1,
		Hidden = 2,
	}
}
