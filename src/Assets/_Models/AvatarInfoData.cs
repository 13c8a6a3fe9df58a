/// <summary>
/// 他人のアバターを見たときの情報
/// </summary>
public class AvatarInfoData
{
	public int UserID;
	public int UserCode;
	public int AppealMarkID;
	public string Name;
	public string StatusMessage;

	public AvatarInfoData()
	{
	}
	
	/// <summary>
	/// Assigns the five public fields in parameter order. The parameterless constructor leaves them
	/// at 0 and null.
	/// </summary>
	public AvatarInfoData(int id, int code, int mark, string name, string msg)
	{
		UserID = id;
		UserCode = code;
		AppealMarkID = mark;
		Name = name;
		StatusMessage = msg;
	}
}
