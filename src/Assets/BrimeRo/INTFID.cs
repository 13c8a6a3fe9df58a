namespace BrimeRo {
    /// <summary>
    /// MLN interface ids (M2S: received by the master, S2M: received by the server)
    /// </summary>
    public enum INTFID : uint
    {
        M2S_handshake = 1,
        M2S_turn_based_quiz = 2,
        S2M_handshake = 3,
        S2M_turn_based_quiz = 4,
    }
}
