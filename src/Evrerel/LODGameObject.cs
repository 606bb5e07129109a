/*
 * GameObject resource with no LOD level, passing its source type and optional bundle on for
 * unloading.
 */
using UnityEngine;

namespace Evrerel
{
	public class LODGameObject : LODSimpleResource<GameObject>
	{
		public LODGameObject(GameObject go, ResourceSourceType sourceTypeArg, AssetBundle assetBundleArg = null)
			: base(go, null, sourceTypeArg, assetBundleArg)
		{

		}

	}
}
