/*
 * Base for LOD assets: holds the asset and an optional level, and implements the dispose pattern,
 * with Dispose(true) from callers and Dispose(false) from the finalizer.
 */
using System;

namespace Evrerel
{
	public abstract class LODResource<T> : IDisposable where T : class
	{
		bool isDisposed = false;

		public LODResource(T asset, int? lod)
		{
			Asset = asset;
			LOD = lod;
		}

		public T Asset { get; private set; }

		public int? LOD { get; private set; }

		~LODResource()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// After an explicit dispose, the finalizer no longer runs Dispose(false).
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (isDisposed)
				return;

			// Each subclass keeps its own private isDisposed flag, so repeated calls stop at every
			// level.
			Asset = null;
			isDisposed = true;
		}
	}
}
