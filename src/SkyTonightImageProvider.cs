/*
 * Chooses which stored size of a gallery item to request and formats it as "WxH".
 */
using UnityEngine;
using Evrerel.MathLib;

using Evrerel.Service.Gallery;

public class SkyTonightImageProvider : GalleryImageProvider {

	public SkyTonightImageProvider(GalleryProvider galleryProvider) : 
		base(galleryProvider) {
	}

	
	protected override string imageAttachment(MediaItem picData, bool isThumb) {
		int width = targetThumbWidth;
		Vector2I sizeAfterCrop = new Vector2I(int.MaxValue, int.MaxValue);

		foreach(Vector2I size in picData.Sizes) {
			int widthDiff = size.x - width;
			// Keeps the smallest width not below targetThumbWidth, with a later equal width
			// winning; when none is wide enough, the int.MaxValue pair is returned.
			if(widthDiff >= 0 && widthDiff <= sizeAfterCrop.x - width) {
				sizeAfterCrop = size;
			}
		}

		return string.Format("{0}x{1}", sizeAfterCrop.x, sizeAfterCrop.y);
	}

}
