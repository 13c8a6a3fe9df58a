/// <summary>
/// Three difficulty levels, from easy at 0 to hard at 2.
/// </summary>
internal enum OosoujiDifficulty
{
	easy,
	normal,
	hard,
}
