using System;

namespace Solnelix
{
    /// <summary>
    /// The versions of the client and of its master data, and the latest ones the server announces.
    /// </summary>
    public class VersionContext
    {
        private static VersionContext _sCurrent;

        public static VersionContext Current
        {
            get { return _sCurrent; }
        }

        public static void SetCurrentVersionContext(VersionContext context)
        {
            _sCurrent = context;
        }

        public Version ClientVersion { get; protected set; }

        public int DataVersion { get; protected set; }

        public Version LatestClientVersion { get; protected set; }

        public int LatestDataVersion { get; protected set; }

        public Version RequiredClientVersion { get; protected set; }
    }
}
