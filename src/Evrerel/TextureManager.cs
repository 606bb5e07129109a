using System.Collections.Generic;
using UnityEngine;

namespace Evrerel
{
    /// <summary>
    /// Shares built-in textures, counting references per name and size; the last reference
    /// released unloads the texture.
    /// </summary>
    public class TextureManager
    {
        private static readonly TextureManager instance = new TextureManager();

        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, int> refCounts = new Dictionary<string, int>();

        public static TextureManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Takes a reference to the named texture, loading it on the first one; null when there is
        /// no such texture.
        /// </summary>
        public Texture GetTexture(string name, int desiredSize)
        {
            var key = Key(name, desiredSize);
            if (!textures.ContainsKey(key))
            {
                var texture = Resources.Load<Texture>(name);
                if (texture == null)
                {
                    return null;
                }
                textures[key] = texture;
            }
            refCounts[key] = refCounts.GetOrElse(key) + 1;
            return textures[key];
        }

        public void RemoveRef(string name, int desiredSize)
        {
            var key = Key(name, desiredSize);
            if (!refCounts.ContainsKey(key))
            {
                Debug.LogError("TextureManager.RemoveRef: no reference to " + key);
                return;
            }
            refCounts[key] -= 1;
            if (refCounts[key] == 0)
            {
                UnityResourcesLoader.Unload(textures[key]);
                textures.Remove(key);
                refCounts.Remove(key);
            }
        }

        private static string Key(string name, int desiredSize)
        {
            return name + "@" + desiredSize;
        }
    }
}
