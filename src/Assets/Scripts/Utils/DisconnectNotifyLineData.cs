/// <summary>
/// Holds one disconnect notice: the message text, the player's name and that player's index.
/// </summary>
public class DisconnectNotifyLineData
{
	public string Message;
	public string PlayerName;
	public int PlayerIndex;
	public DisconnectNotifyLineData(string a_Message, string playerName, int playerIndex)
	{
		this.Message = a_Message;
		this.PlayerName = playerName;
		this.PlayerIndex = playerIndex;
	}
}
