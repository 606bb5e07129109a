/*
 * Material resource that, on dispose, queues the material's destruction on the Dispatcher and then
 * lets the base class dispose its children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel
{
	public class LODMaterial : LODComplexResource<Material>
	{
		private bool isDisposed = false;

		public LODMaterial(Material material, int? lod, IEnumerable<IDisposable> childrenArg)
			: base(material, lod, childrenArg)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (isDisposed)
				return;

			// The asset is copied to a local before base.Dispose sets Asset to null, so the queued
			// lambda still holds the material.
			var material = this.Asset;
			Dispatcher.Add(() => UnityEngine.Object.Destroy(material));

			base.Dispose(disposing);
			isDisposed = true;
		}
	}
}
