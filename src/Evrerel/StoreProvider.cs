/*
 * Gives every caller one shared StoreProvider whose dictionary caches entries by in-app ID, so
 * repeated requests for the same ID return the same StoreEntry object.
 */
using System.Collections.Generic;

namespace Evrerel
{
    /// <summary>
    /// One StoreEntry per in-app ID, made on first request.
    /// </summary>
    public class StoreProvider
    {
        private static readonly StoreProvider instance = new StoreProvider();

        private readonly Dictionary<string, StoreEntry> entries = new Dictionary<string, StoreEntry>();

        public static StoreProvider Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A null ID makes the dictionary lookup throw ArgumentNullException.
        /// </summary>
        public StoreEntry GetStoreEntryByInAppID(string inappID)
        {
            if (!entries.ContainsKey(inappID))
            {
                entries[inappID] = new StoreEntry(inappID);
            }
            return entries[inappID];
        }
    }
}
