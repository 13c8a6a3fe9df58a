// Scene data of the mission screen and Daifugo area. See SceneData.cs.
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void Mission()
		{
		}
	}
}
