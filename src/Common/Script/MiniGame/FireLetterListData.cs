/*
 * Keeps a hand list and a river list of letters, and Copy replaces both with clones of another
 * instance's entries.
 */
using System.Collections.Generic;

/// <summary>コントローラー全体の状態</summary>
public class FireLetterListData
{
	public List<FireLetterData> HandLetter;
	public List<FireLetterData> RiverLetter;

	public FireLetterListData()
	{
		HandLetter = new List<FireLetterData>();
		RiverLetter = new List<FireLetterData>();
	}

	/// <summary>データコピー</summary>
	public void Copy(FireLetterListData source)
	{
        // Clearing first makes Copy a replacement of the current contents rather than an append.
        HandLetter.Clear();
        RiverLetter.Clear();

	    for (int i = 0; i < source.HandLetter.Count; i++)
	    {
            HandLetter.Add(source.HandLetter[i].Clone());
	    }

	    for (int i = 0; i < source.RiverLetter.Count; i++)
	    {
	        RiverLetter.Add(source.RiverLetter[i].Clone());
	    }
	}
}
