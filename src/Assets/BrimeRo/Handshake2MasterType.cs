namespace BrimeRo {
    /// <summary>
    /// Function types of the handshake interface
    /// </summary>
    public enum Handshake2MasterType : uint
    {
        QueryConnect = 0,
        QueryConnectResult = 1,
        QueryHealthCheck = 2,
        QueryHealthCheckResult = 3,
        FetchRoomInfo = 4,
        FetchRoomInfoResult = 5,
    }
}
