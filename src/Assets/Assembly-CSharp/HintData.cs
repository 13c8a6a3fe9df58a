/// <summary>
/// Holds one hint's text, id, difficulty, genre tags and integer answers.
/// </summary>
public class HintData
{
    public int Id { get; set; }

    public string Hint { get; set; }

    public int Difficulty { get; set; }

    public string[] Genres { get; set; }

    public int[] Answers { get; set; }
}
