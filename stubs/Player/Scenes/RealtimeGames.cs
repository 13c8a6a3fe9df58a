// Scene data of the realtime games (Tactics Bingo, Magical Fire, Truck Runner, Chain Slot) area. See SceneData.cs.
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void RealtimeGames()
		{
		}
	}
}
