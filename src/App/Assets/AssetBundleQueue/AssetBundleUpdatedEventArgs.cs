/*
 * Carries the previous and the replacement metadata of one asset bundle to update event handlers.
 * The constructor asserts that both describe the same bundle name.
 */
using System;

namespace Beltelio.Assets
{
	public class AssetBundleUpdatedEventArgs : EventArgs
	{
		private readonly AssetBundleMetadata _old;
		private readonly AssetBundleMetadata _new;

		public AssetBundleUpdatedEventArgs( AssetBundleMetadata old, AssetBundleMetadata @new)
		{
			_old = old;
			_new = @new;

			Diagnostics.Dbg.Assert(_old.Name == _new.Name,
			                       "AssetBundleUpdatedEventArgs..ctor: old/new assetbundle should have the same name.");
		}

		public AssetBundleMetadata Old
		{
			get
			{
				return _old;
			}
		}

		public AssetBundleMetadata New
		{
			get
			{
				return _new;
			}
		}
	}
}
