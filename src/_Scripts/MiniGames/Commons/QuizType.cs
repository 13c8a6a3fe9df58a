namespace Solnelix.MiniGames
{
    /// <summary>
    /// クイズの形態
    /// </summary>
    public enum QuizType
    {
        OneChoice = 0,
        MultipleChoice = 1,
        InputChoice = 2,
        InputWord = 3,
    }
}
