/*
 * Plain record pairing an id with a word and its kanji string.
 */
using System.Runtime.CompilerServices;

public class WordData
{
    public int Id { get; set; }

    public string Word { get; set; }

    public string Kanji { get; set; }
}
