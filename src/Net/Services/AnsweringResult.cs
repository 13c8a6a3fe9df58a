namespace Solnelix.Net.Services
{
    /// <summary>
    /// 回答の判定結果（サーバーから数値で届く）
    /// </summary>
    public enum AnsweringResult
    {
        Wrong = 0,
        Right = 1,
        Delete = 2,
        Continue = 3,
        // TurnBasedMiniGame の判定の呼び名
        Correct = Right,
        Incorrect = Wrong,
    }
}
