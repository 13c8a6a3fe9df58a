namespace Solnelix
{
    /// <summary>
    /// The state of the player's session: sign-in, the server clock and the app switches from the server.
    /// Declared in Solnelix, so both "SessionContext" (under Solnelix or with using Solnelix) and
    /// "Solnelix.SessionContext" name it.
    /// </summary>
    public class SessionContext
    {
        private static SessionContext _sCurrent;

        private readonly ServerTime _serverTime = new ServerTime();

        public static SessionContext Current
        {
            get { return _sCurrent; }
        }

        public static void SetCurrentSessionContext(SessionContext context)
        {
            _sCurrent = context;
        }

        public ServerTime ServerTime
        {
            get { return _serverTime; }
        }

        public virtual bool IsRegistered { get; protected set; }

        public bool IsSignedIn { get; protected set; }

        public string SessionId { get; protected set; }

        // The app switches of /api/app_info (0: off).
        public int is_ios_coupon { get; set; }
        public int is_ios_invitation { get; set; }
        public int is_visible_gb_bbs { get; set; }
        public int is_enable_premium_member { get; set; }
        public int is_enable_unity_ad_movie_button { get; set; }
        public int app_version_majar { get; set; }
        public int app_version_miner { get; set; }
        public int app_version_build { get; set; }
    }
}
