namespace Solnelix.MiniGames
{
    /// <summary>
    /// ターン制ミニゲームのルームへの参加
    /// </summary>
    public interface ITurnBasedMiniGame
    {
        void Join();
    }
}
