/*
 * Wraps an array of MFStage records under a property named result.
 */
using System.Runtime.CompilerServices;

public class MFStageList
{
    public MFStage[] result { get; set; }
}
