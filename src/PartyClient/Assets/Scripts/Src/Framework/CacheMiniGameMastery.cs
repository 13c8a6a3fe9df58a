/// <summary>
/// ミッション開始前の熟練度の記録 (SystemManager.CacheMissionData)
/// </summary>
public class CacheMiniGameMastery
{
	public CacheMiniGameMastery(int level, int exp, int nextLevelExp)
	{
		Level = level;
		Exp = exp;
		NextLevelExp = nextLevelExp;
	}

	public int Level { get; private set; }

	public int Exp { get; private set; }

	public int NextLevelExp { get; private set; }
}
