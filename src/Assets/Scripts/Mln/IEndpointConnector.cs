namespace Solnelix.Net.Mln
{
	/// <summary>
	/// クライアントPUがエンドポイントへの接続と送信先の切り替えを行うインターフェース
	/// </summary>
	internal interface IEndpointConnector
	{
		Beltelio.Operation<EndpointConnection> Connect(int interfaceId, ulong remotePuid, ulong sendPuuid, ulong clientId);

		void PrepareSending(ulong connectionId);
	}
}
