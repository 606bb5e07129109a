/*
 * Unity-object LOD resource that, on dispose, queues unloading on the Dispatcher: built-in assets
 * through UnityResourcesLoader and any asset bundle through AssetLoader.
 */
using System;
using UnityEngine;

namespace Evrerel
{
	public class LODSimpleResource<T> : LODResource<T> where T : UnityEngine.Object
	{
		bool isDisposed = false;

		protected ResourceSourceType sourceType;

		AssetBundle assetBundle;

		public LODSimpleResource(T asset, int? lod, ResourceSourceType sourceTypeArg, AssetBundle assetBundleArg = null)
			: base(asset, lod)
		{
			sourceType = sourceTypeArg;
			assetBundle = assetBundleArg;
		}

		protected override void Dispose(bool disposing)
		{
			if (isDisposed)
				return;

			// Other source types skip the per-asset unload.
			if (sourceType == ResourceSourceType.BUILTIN)
			{
				// Captured before base.Dispose clears Asset, so the queued call still gets the
				// asset.
				var asset = Asset;
				Dispatcher.Add(() =>
				{
					UnityResourcesLoader.Unload(asset);
				});
			}

			Dispatcher.Add(() =>
			{
				// The check runs inside the queued lambda, and the field is cleared there, so the
				// bundle is unloaded once at most.
				if (assetBundle != null)
				{
					AssetLoader.UnloadBundle(assetBundle);
					assetBundle = null;
				}
			});

			base.Dispose(disposing);
			isDisposed = true;
		}
	}
}
