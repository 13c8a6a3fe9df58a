/*
 * Immutable value bundling a room's game PUID, room id and ticket; the constructor sets them once
 * and getter properties read them.
 */
namespace Solnelix.Net.Services
{
    /// <summary>
    /// ルーム情報をまとめた構造体
    /// </summary>
    public struct RoomInfo
    {
        public RoomInfo(ulong gamePUID, int roomId, string ticket)
        {
            _gamePUID = gamePUID;
            _roomId = roomId;
            _ticket = ticket;
        }

        readonly ulong _gamePUID;
        public ulong GamePUID { get { return _gamePUID; } }

        readonly int _roomId;
        public int Id { get { return _roomId; } }

        readonly string _ticket;
        public string Ticket { get { return _ticket; } }
    }
}
