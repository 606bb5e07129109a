using UnityEngine;

namespace Evrerel
{
    public static class UnityResourcesLoader
    {
        /// <summary>
        /// Frees an asset that was loaded from the built-in resources.
        /// </summary>
        public static void Unload(Object asset)
        {
            Resources.UnloadAsset(asset);
        }
    }
}
