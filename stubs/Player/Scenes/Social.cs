// Scene data of the social area. See SceneData.cs.
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void Social()
		{
		}
	}
}
