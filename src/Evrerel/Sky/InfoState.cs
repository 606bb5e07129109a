namespace Evrerel.Sky
{
    /// <summary>
    /// The info overlay's state: infoFade is its fade level, 1 for fully shown.
    /// </summary>
    public static class InfoState
    {
        public static float infoFade;
    }
}
