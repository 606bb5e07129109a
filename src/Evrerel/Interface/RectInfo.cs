/*
 * Mutable rectangle with an extra intensity value; it converts implicitly to a UnityEngine.Rect,
 * which drops intensity.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class RectInfo
	{
		public float x;
		public float y;
		public float width;
		public float height;
		public float intensity;

		public RectInfo(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			// Intensity defaults to 1 when the four-argument constructor is used.
			this.intensity = 1;
		}

		public RectInfo(float x, float y, float width, float height, float intensity)
			: this(x, y, width, height)
		{
			this.intensity = intensity;
		}

		public bool Equals(RectInfo rect)
		{
			if (rect == null)
				return false;

			// Exact float comparison over all five fields, intensity included; this overload does
			// not override object.Equals.
			return x == rect.x && y == rect.y && width == rect.width && height == rect.height && intensity == rect.intensity;
		}

		public static implicit operator Rect(RectInfo r)
		{
			return new Rect(r.x, r.y, r.width, r.height);
		}
	}
}
