namespace Solnelix.Net.Mln
{
	/// <summary>
	/// handshake インターフェースへの送信
	/// </summary>
	public interface IHandshakeClient
	{
		uint Send_QueryConnectHandshake(ulong any_key);
		uint Send_QueryConnectHandshakeResult(byte num);
		uint Send_QueryHealthCheckHandshake();
		uint Send_QueryHealthCheckHandshakeResult();
		uint Send_FetchRoomInfo(int version, string token);
	}
}
