/*
 * Pairs a word with an integer index, both set by the constructor.
 */
using System;

public class AnswerData
{
    public string Word;
    public int Index;

    public AnswerData(string word, int index)
    {
        Word = word;
        Index = index;
    }
}
