namespace Solnelix.Models
{
	public enum RichContentType
	{
		PlainText = 0,
		GameItem = 1,
		Link = 2,
		Image = 3,
	}
}
