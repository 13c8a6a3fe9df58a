namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// GameRootControllerのイベントで各コントローラーへ渡すデータ
    /// </summary>
    public class GameRootEventDto
    {
        /// <summary>true:ゲームオーバー false:タイムアップ</summary>
        public bool gameOverFlag;
    }
}
