// Scene data of the my room and events area. See SceneData.cs.
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void MyRoomEvents()
		{
		}
	}
}
