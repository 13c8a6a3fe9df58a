/// <summary>
/// Nothing here checks that Min_Diff does not exceed Max_Diff.
/// </summary>
public class StageData
{
    public int Id { get; set; }

    public string XY { get; set; }

    /// <summary>
    /// Time sec
    /// </summary>
    public int Time { get; set; }

    /// <summary>
    /// min difficulty
    /// </summary>
    public int Min_Diff { get; set; }

    /// <summary>
    /// max difficulty
    /// </summary>
    public int Max_Diff { get; set; }

}
