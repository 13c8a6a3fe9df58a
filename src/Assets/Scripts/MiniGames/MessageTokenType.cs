namespace Solnelix.MiniGames
{
    /// <summary>
    /// メッセージトークンの種類
    /// </summary>
    public enum MessageTokenType
    {
        Text,
        Stamp,
        Freeword,
        Motion,
        IMAGE,
    }
}
