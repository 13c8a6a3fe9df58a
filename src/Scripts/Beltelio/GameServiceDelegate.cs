/*
 * Shuts down all service hubs when this hidden component is destroyed.
 */
using UnityEngine;

namespace Beltelio
{
	class GameServiceDelegate : MonoBehaviour
	{
		protected void OnDestroy()
		{
			GameServices.Shutdown();
		}
	}
}
