using UnityEngine;
using Evrerel.StarWalk;

namespace Evrerel
{
    /// <summary>
    /// The app's start in its scene: it makes itself known through SkyCore and creates the
    /// services that the screens read.
    /// </summary>
    public class InterfaceScript : MonoBehaviour
    {
        public NagProvider nagProvider;

        private void Awake()
        {
            SkyCore.interfaceScript = this;
            nagProvider = new NagProvider("nag.json");
        }
    }

    public static class SkyCore
    {
        public static InterfaceScript interfaceScript;
    }
}
