using System;
using UnityEngine;

namespace Evrerel
{
    /// <summary>
    /// Turns the device's keys into events: the back key, which the engine reports as Escape,
    /// raises BackPressed in the frame it is pressed.
    /// </summary>
    public class HardwareInputManager : MonoBehaviour
    {
        public static event Action BackPressed;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Extensions.Raise(BackPressed);
            }
        }
    }
}
