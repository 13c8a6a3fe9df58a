/*
 * Plain settable-property record for one stage: id, rule, time, selection amount, genre tags and a
 * change value.
 */
using System.Runtime.CompilerServices;

public class MFStage
{
    public int Id { get; set; }

    public int Rule { get; set; }

    public int Time { get; set; }

    public int AnswerLengh { get; set; }

    public int SelectAmount { get; set; }

    public string[] Genres { get; set; }

    public int Change { get; set; }

}
