namespace Evrerel
{
    /// <summary>
    /// Where a resource was loaded from: the app's built-in resources or an asset bundle.
    /// </summary>
    public enum ResourceSourceType
    {
        BUILTIN,
        BUNDLE
    }
}
