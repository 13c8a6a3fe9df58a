/*
 * MFWordDict wraps an MFWordEntity array; each entity holds spelling, word, length, level, genres
 * and a CanUseFirst flag.
 */
using Solnelix.Models;

public class MFWordDict
{
	public MFWordEntity[] result { get; set; }
}

public class MFWordEntity
{
	public string Spell { get; set; }

	public string Word { get; set; }

	public int Length { get; set; }

	public int Level { get; set; }

	public bool CanUseFirst { get; set; }

	public string[] Genres { get; set; }
}
