// Scene data of the avatar and shop area. See SceneData.cs.
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void AvatarShop()
		{
		}
	}
}
