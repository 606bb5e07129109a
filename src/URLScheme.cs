/// <summary>
/// Holds the URL scheme name this app uses, as one static read-only string.
/// </summary>
public static class UrlScheme
{
    public static readonly string currentScheme = "starwalk2";
}
