using UnityEngine;

namespace Evrerel
{
    public static class Audio
    {
        private const string ClickSound = "Sounds/Click";

        private static AudioSource source;

        /// <summary>
        /// Plays the click from the built-in resources on the app's own audio source.
        /// </summary>
        public static void PlayClick()
        {
            if (source == null)
            {
                source = new GameObject("Audio").AddComponent<AudioSource>();
            }
            source.PlayOneShot(Resources.Load<AudioClip>(ClickSound));
        }
    }
}
