namespace Evrerel
{
    /// <summary>
    /// The app's Flurry key. A build puts its own in place of the placeholder.
    /// </summary>
    public static class FlurryIdentifier
    {
        public static string FlurryID = "YOUR_FLURRY_ID";
    }

    /// <summary>
    /// The app's Google Analytics tracking ID, and whether the advertising ID is sent. A build puts
    /// its own in place of the placeholder.
    /// </summary>
    public static class GoogleAnalyticsIdentifier
    {
        public static string ID = "YOUR_GOOGLE_ANALYTICS_ID";

        public static bool EnableIDFA = false;
    }
}
