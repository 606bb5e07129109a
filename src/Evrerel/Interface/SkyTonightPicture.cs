/*
 * Shows a gallery picture on a sprite, fetched through a PictureProvider first as a thumbnail and
 * then at full size once IsThumb is turned off. Changing ImageId resets the sprite to the
 * provider's dummy material and requests the thumbnail. Each texture that arrives is applied only
 * while its media id still equals ImageId. Applying a texture or the dummy sets ImageSize, which
 * reruns OnLayout to fit the texture into the control, and then raises imageUpdated.
 */
using UnityEngine;

using Evrerel.MathLib.Collections;
using Evrerel.MathLib;
using Evrerel.Utils;

using Evrerel.Service.Gallery;
using System;

namespace Evrerel.Interface {
	public class SkyTonightPicture : Control {

		public event System.Action imageUpdated;

		protected string imageId;
		protected PictureProvider pictureProvider;

		protected bool isInitialized;

		protected bool isThumb = true;

		ScaleMode imageMode;
		Vector2 imageSize;

		Material imageMaterial;

		[SerializeField] protected Sprite imageSprite = null;

		public Action<string> OnPictureClick = null;

		public void Initialize(PictureProvider pictureProvider, string imageId) {
			this.pictureProvider = pictureProvider;
			ImageId = imageId;
		}

		public string ImageId {
			get { return imageId; }
			// Only a changed id does anything. The dummy is shown first, and IsThumb goes back to
			// true so the new id starts at the thumbnail stage. Nothing is requested while either
			// the id or the provider is null.
			set {
				if(imageId != value) {
					ResetToDummy();
					imageId = value;
					IsThumb = true;

					if(imageId != null && pictureProvider != null) {
						pictureProvider.GetTextureByMediaId(imageId, isThumb:true, ThumbUpdate);
					}

				}
			}
		}

		public bool IsThumb {
			get { return isThumb; }
			set {
				// Only the switch to false requests the full image; switching back to true keeps
				// whatever texture is already shown.
				if(isThumb != value) {
					isThumb = value;
					if(imageId != null && !isThumb && pictureProvider != null) {
						pictureProvider.GetTextureByMediaId(imageId, isThumb:false, ImageUpdate);
					}
				}
			}
		}

		public bool HasMedia {
			get {
				return imageId != null && pictureProvider != null && pictureProvider.mediaData(imageId) != null;
			}
		}

		public ScaleMode ImageMode {
			get {
				return imageMode;
			}
			set {
				if(imageMode != value) {
					imageMode = value;
					OnLayout();
				}
			}
		}

		public Vector2 ImageSize {
			get {
				return imageSize;
			}
			set {
				if(imageSize != value) {
					imageSize = value;
					OnLayout();
				}
			}
		}

		public Material ImageMaterial {
			get {
				if(imageMaterial == null) {
					imageMaterial = pictureProvider.ImageMaterial();
				}
				return imageMaterial;
			}
		}

		public override void Awake() {
			base.Awake();

			ResetToDummy();

			if(imageId != null && pictureProvider != null) {
				pictureProvider.GetTextureByMediaId(imageId, isThumb:true, ThumbUpdate);
			}

			isInitialized = true;
		}

		void ResetToDummy() {
			// Without both the sprite and the provider this does nothing, and imageUpdated is not
			// raised. The dummy is picked for the current isThumb value, and its texture size goes
			// through ImageSize so the layout is redone.
			if(imageSprite != null && pictureProvider != null) {
				DestroyTexture();
				imageSprite.SetMaterial(pictureProvider.DummyMaterial(isThumb));
				imageSprite.SetTexture(pictureProvider.DummyMaterial(isThumb).mainTexture);
				ImageSize = new Vector2(imageSprite.material.mainTexture.width, imageSprite.material.mainTexture.height);

				if(imageUpdated != null) {
					imageUpdated();
				}
			}
		}

		public void DestroyTexture() {
			if(imageSprite != null) {
				MeshRenderer mr = imageSprite.gameObject.GetComponent<MeshRenderer>();

				// Only a texture on a material whose name starts with ImageMaterial's name is
				// destroyed, and only then is imageId cleared.
				if(mr != null && mr.material != null && mr.material.name.StartsWith(ImageMaterial.name)) {
					if(mr.material.mainTexture != null) {
						Destroy(mr.material.mainTexture);
						imageId = null;
					}
				}
			}
		}

		void ImageUpdate(string mediaId, Texture2D texture) {
			// A reply for any id other than the current ImageId is dropped, so a late texture
			// cannot replace the picture after the id has changed.
			if(texture != null && imageSprite != null && mediaId == ImageId) {
				texture.wrapMode = TextureWrapMode.Repeat;

				if(imageSprite.material == null || (imageSprite.material != null && ImageMaterial != null && !imageSprite.material.name.StartsWith(ImageMaterial.name))) {
					imageSprite.SetMaterial(ImageMaterial);
				}
				imageSprite.SetTexture(texture);
				ImageSize = new Vector2(texture.width, texture.height);

				if(imageUpdated != null) {
					imageUpdated();
				}

			}
		}

		void ThumbUpdate(string mediaId, Texture2D texture) {

			if(texture != null && imageSprite != null && mediaId == ImageId) {
				texture.wrapMode = TextureWrapMode.Repeat;

				if(imageSprite.material == null || (imageSprite.material!=null && ImageMaterial != null && !imageSprite.material.name.StartsWith(ImageMaterial.name))) {
					imageSprite.SetMaterial(ImageMaterial);
				}
				imageSprite.SetTexture(texture);
				ImageSize = new Vector2(texture.width, texture.height);

				if(imageUpdated != null) {
					imageUpdated();
				}

				// If IsThumb was switched off while the thumbnail was loading, the full image is
				// requested here as well.
				if(!isThumb && pictureProvider != null) {
					pictureProvider.GetTextureByMediaId(imageId, isThumb, ImageUpdate);
				}
			}
		}

		override public void OnClick(Vector2 pos) {
			if(OnPictureClick != null) OnPictureClick(imageId);
		}

		public override void OnLayout() {
			// fx and fy compare the image to the control on each axis; dividing by the smaller one
			// makes that axis 1 and the other at least 1. Example: a 200x100 image in a 100x100
			// control gives fx 2, fy 1, scale (2, 1), uv_left 0.5 and uv_top 0. DesignSize works
			// out to the control size over PixelScale, since ImageSize.x / fx equals size.x.
			if(imageSprite != null && imageSprite.material != null && ImageSize != Vector2.zero && size!=Vector2.zero) {
				float fx = ImageSize.x / size.x;
				float fy = ImageSize.y / size.y;
				float fit = Math.Min(fx, fy);

				Vector2 scale = new Vector2(fx/fit, fy/fit);
				imageSprite.uv_size = scale;
				imageSprite.uv_left = (scale.x - 1)/2;
				imageSprite.uv_top = (scale.y - 1)/2;
				imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
				imageSprite.DesignSize = new Vector2((ImageSize.x/fx), (ImageSize.y/fy))/PixelScale;
				imageSprite.alpha = 1;
				imageSprite.UpdateMesh();

			}
		}

	}
}
