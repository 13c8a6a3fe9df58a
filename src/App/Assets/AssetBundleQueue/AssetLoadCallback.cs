using UnityEngine;

namespace Beltelio.Assets
{
	/// <summary>
	/// Called when a load job ends, with the bundle and the asset it got (null on failure).
	/// </summary>
	internal delegate void AssetLoadCallback(LoadWorkItem workItem, AssetBundle assetBundle, Object asset);
}
