namespace Solnelix.Net.Services
{
    /// <summary>
    /// MLN ハンドシェイク：ミッションのルーム情報を取得するサービス
    /// </summary>
    internal interface IHandshakeService
    {
        Beltelio.Operation<RoomInfoResponse> FetchRoomInfo(int version, string token);
    }
}
