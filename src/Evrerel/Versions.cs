using System;
using UnityEngine;

namespace Evrerel
{
    public static class Versions
    {
        /// <summary>
        /// The app's version, from the player settings.
        /// </summary>
        public static Version Version
        {
            get { return new Version(Application.version); }
        }
    }
}
