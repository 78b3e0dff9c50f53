/*
 * Builds the default HTTP headers: an Accept header for any type, and a User-Agent carrying the
 * app version from Configuration.
 */
using System.Collections.Generic;
using TorviVex.Model;

namespace TorviVex
{
    internal static class Helper
    {

        /// <summary>
        /// Rebuilt on every read, so a later change to Configuration.AppVersion shows up in the
        /// header.
        /// </summary>
        private static KeyValuePair<string, string> LastmileUserAgentHeader => new KeyValuePair<string, string>("User-Agent", $@"ManagerPC/{Configuration.AppVersion}");

        /// <summary>
        /// Each read returns a new list.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> LastmileDefaultHeaders => new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Accept", "*/*"),
                LastmileUserAgentHeader,
            };
    }
}
