/*
 * Response to a room info request: the raw int result is cast to NetworkResult for the base, and
 * the other values are packed into a RoomInfo.
 */
namespace Solnelix.Net.Services
{
	/// <summary>
	/// ルーム情報リクエストに対するレスポンス
	/// </summary>
	internal class RoomInfoResponse
        : NetworkResponse
    {
        internal RoomInfoResponse( int result, ulong gamePUID, int roomId, string ticket )
            : base((NetworkResult)result)
        {
            RoomInfo = new RoomInfo( gamePUID, roomId, ticket );
        }

        /// <summary>
        /// 取得した情報
        /// </summary>
        public RoomInfo RoomInfo { get; private set; }
    }
}
