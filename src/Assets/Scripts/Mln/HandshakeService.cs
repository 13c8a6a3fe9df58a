/*
 * Logs the version and token, then sends a FetchRoomInfo message through the client and returns
 * the operation for its room info response.
 */
using BrimeRo;
using Solnelix.Net.Services;

namespace Solnelix.Net.Mln
{
    class HandshakeService :
        MlnServiceBase<IHandshakeClient>,
        IHandshakeService
    {
        Beltelio.Operation<RoomInfoResponse> IHandshakeService.FetchRoomInfo(int version, string token)
        {
            LogMethod(version, token);
            return this.Send<RoomInfoResponse>(client =>
            {
                client.Send_FetchRoomInfo(version, token);
            });
        }
    }
}
