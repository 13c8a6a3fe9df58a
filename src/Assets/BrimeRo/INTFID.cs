namespace BrimeRo
{
	/// <summary>
	/// MLN インターフェースID（M2S: マスタが受ける側、S2M: サーバが受ける側）
	/// </summary>
	public enum INTFID : uint
	{
		M2S_handshake = 1,
		M2S_turn_based_quiz = 2,
		S2M_handshake = 3,
		S2M_turn_based_quiz = 4,
	}
}
