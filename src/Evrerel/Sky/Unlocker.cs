/*
 * Static Func<bool> hooks that other code assigns to answer access questions. Each stays null
 * until assigned, so callers must set it before invoking.
 */
using System;

namespace Evrerel.Sky
{
    public static class Unlocker
    {
        public static Func<bool> SatellitesUnlocked;

        public static Func<bool> ConstellationsUnlocked;

        public static Func<bool> PremiumAccessEnabled;

        public static Func<bool> BaseAccessEnabled;

        public static Func<bool> LoadDefaultAssets;
    }
}
