/*
 * Declares an index-keyed image loader. Callers register per-index callbacks, ask for an image by
 * texture name, and later load it into a Texture2D.
 */
using UnityEngine;

namespace Evrerel.Sky.HiRes
{
    /// <summary>
    /// The format is passed as a raw int, not as a Unity TextureFormat.
    /// </summary>
    public delegate void OnImageDataLoadedCallback(int loaderIndex, int width, int height, int format);

    public delegate void OnImageTextureLoadedCallback(int loaderIndex);

    interface IImageLoaderImpl
    {
        void LoadImageData(int index, string textureName);

        void LoadTexture(int index, Texture2D texture);

        void FreeTexture(Texture2D texture);

        void RegisterOnDataLoadedCallback(int index, OnImageDataLoadedCallback delegateFunction);

        void RegisterOnTextureLoadedCallback(int index, OnImageTextureLoadedCallback delegateFunction);

        void Destroy(int index);
    }
}
