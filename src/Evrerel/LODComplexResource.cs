/*
 * LOD resource that owns child disposables and disposes them together with itself.
 */
using System;
using System.Collections.Generic;

namespace Evrerel
{
	public class LODComplexResource<T> : LODResource<T> where T : class
	{
		bool isDisposed = false;

		IEnumerable<IDisposable> children;

		public LODComplexResource(T asset, int? lod, IEnumerable<IDisposable> childrenArg)
			: base(asset, lod)
		{
			children = childrenArg;
		}

		protected override void Dispose(bool disposing)
		{
			if (isDisposed)
				return;

			// Children are disposed only by an explicit Dispose; from the finalizer they are left
			// alone, as they may already be finalized.
			if (disposing && children != null)
			{
				foreach (var child in children)
					child.Dispose();
			}

			base.Dispose(disposing);
			isDisposed = true;
		}
	}
}
