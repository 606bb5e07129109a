using System;

namespace Evrerel
{
    /// <summary>
    /// Writes to the device's own log, past the engine's log.
    /// </summary>
    public static class NativeLog
    {
        public static void Log(string message)
        {
            Console.WriteLine(message);
        }
    }
}
