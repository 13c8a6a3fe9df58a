// Scene data of the solo games (Pac-Pac, Yokai Sweeper, Word Bomb) area. See SceneData.cs.
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void SoloGames()
		{
		}
	}
}
