/*
 * Texture resource with two modes: bundle-backed through the first constructor, or registered with
 * TextureManager by name and desired size through the second, which passes no bundle.
 */
using UnityEngine;

namespace Evrerel
{
	public class LODTexture : LODSimpleResource<Texture>
	{
		bool isDisposed = false;

		string nameForTextureManager;
		int desiredSize;

		public LODTexture(Texture texture, int? lod, ResourceSourceType sourceTypeArg, AssetBundle assetBundleArg = null):base (texture,lod,sourceTypeArg,assetBundleArg)
		{
			
		}


		public LODTexture(Texture texture, int? lod, ResourceSourceType sourceTypeArg, string nameForTextureManagerArg, int desiredSizeArg)
			: base(texture, lod, sourceTypeArg, null)
		{
			nameForTextureManager = nameForTextureManagerArg;
			desiredSize = desiredSizeArg;
		}

		protected override void Dispose(bool disposing)
		{
			if (isDisposed)
				return;

			// Only the second constructor sets a name, so only those textures queue a RemoveRef
			// with the same name and size.
			if (nameForTextureManager != null)
			{
				Dispatcher.Add(() => TextureManager.Instance.RemoveRef(nameForTextureManager, desiredSize));
			}

			// The base then queues any built-in or bundle unload and clears Asset.
			base.Dispose(disposing);
			isDisposed = true;

		}
	}
}
