/*
 * Holds the last fetched remote-config values as strings and parses them when asked. Until a fetch
 * completes, every lookup returns the caller's default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// Reads values from the remote-config service once they are fetched and activated.
    /// </summary>
    public class RemoteConfigManager
    {
        public static RemoteConfigManager Instance { get; } = new RemoteConfigManager();

        private Dictionary<string, string> activated = new Dictionary<string, string>();

        public void FetchAsyncAndActivateFetched(Action<bool> onComplete)
        {
            RemoteConfigService.Fetch(values =>
            {
                // Each fetch replaces the whole dictionary, so a key missing from the new fetch
                // falls back to its default. onComplete always receives true.
                activated = values;
                onComplete(true);
            });
        }

        public int GetInt(string key, int defaultValue)
        {
            string value;
            if (activated.TryGetValue(key, out value))
            {
                // Parsing uses the invariant culture, so "12" gives 12 on any device locale.
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }
    }
}
