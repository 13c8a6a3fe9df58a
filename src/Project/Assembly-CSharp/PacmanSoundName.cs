/// <summary>
/// Twelve sound names: two bgm tracks and ten se effects.
/// </summary>
internal enum PacmanSoundName
{
	pacman_bgm_01,
	pacman_bgm_02,
	pacman_se_01,
	pacman_se_02,
	pacman_se_03,
	pacman_se_04,
	pacman_se_05,
	pacman_se_06,
	pacman_se_07,
	pacman_se_08,
	pacman_se_09,
	pacman_se_10,
}
