/*
 * Keeps the difference between a server clock and the local clock so that Now reports server time.
 * UpdateFromUnixTime stores that difference, and FromUnixTime turns Unix seconds into local time
 * using the current UTC offset.
 */
using System;

namespace Solnelix
{
    /// <summary>
    /// サーバと時刻情報を共有することで、サーバと時刻がずれていてもクライアントが
    /// 同期を取れるようにするユーティリティクラスです。
    /// </summary>
    public sealed class ServerTime
    {
        // fields
        private TimeSpan _offset;

        public ServerTime()
        {

        }

        // properties

        /// <summary>
        /// 理論時刻を取得します。
        /// </summary>
        public DateTime Now
        {
            // Before any update the offset is zero and Now equals the local clock.
            get { return DateTime.Now + _offset; }
        }

        /// <summary>
        /// システムの時計と実際との時刻のずれを表すオフセットを取得します。
        /// </summary>
        public TimeSpan Offset
        {
            get { return _offset; }
        }

        // methods/functions

        /// <summary>
        /// Unix時間を指定して時刻オフセットを更新します。
        /// </summary>
        /// <param name="unixTime">サーバの時刻を表すUnix時間。</param>
        public void UpdateFromUnixTime(long unixTime)
        {
            // The offset is server minus local time; if the server runs 10 seconds ahead, the
            // offset is +10 s and Now adds it back.
            _offset = FromUnixTime(unixTime) - DateTime.Now;
        }

        /// <summary>
        /// Unix時間からDateTime型に変換して返します。
        /// </summary>
        public static DateTime FromUnixTime(long unixTime) {
            TimeZone tz = TimeZone.CurrentTimeZone;
            // The UTC offset in effect now is applied to every converted value, whatever its date.
            TimeSpan span = tz.GetUtcOffset (DateTime.Now);
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Add(span);
            // For example, at UTC+9 a unixTime of 0 yields the epoch plus nine hours.
            return time.AddSeconds(unixTime);
        }
    }
}
