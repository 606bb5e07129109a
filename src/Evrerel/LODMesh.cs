/*
 * Mesh resource with an LOD level; LODSimpleResource handles unloading by source type and bundle.
 */
using UnityEngine;

namespace Evrerel
{
	public class LODMesh : LODSimpleResource<Mesh>
	{
		public LODMesh(Mesh mesh, int? lod, ResourceSourceType sourceTypeArg, AssetBundle assetBundleArg = null)
			: base(mesh, lod, sourceTypeArg, assetBundleArg)
		{
		}
	}
}
