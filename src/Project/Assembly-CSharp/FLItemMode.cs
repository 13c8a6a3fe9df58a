/// <summary>
/// Four display modes for a list item: Message, Accept, Edit and Request.
/// </summary>
public enum FLItemMode
{
	Message,
	Accept,
	Edit,
	Request,
}
