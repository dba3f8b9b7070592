/*
 * Looks up server settings by key in a properties asset, parsed once into a static dictionary on
 * first use. Blank, comment and separator-less lines are skipped, and a later duplicate key
 * overwrites an earlier one. An absent key throws KeyNotFoundException from the dictionary
 * indexer.
 */
using System.Collections.Generic;
using System.IO;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Core.WebServices
{
    /// <summary>
    /// Server addresses, read from the app's assets (servers.properties, "key=value" lines).
    /// </summary>
    public static class LicenseFolders
    {
        private static Dictionary<string, string> settings;

        public static string serverUri(ILanguageLocaliser localiser)
        {
            return Setting("LicenseFolders.serverUri");
        }

        public static string GetUriV3(ILanguageLocaliser localiser)
        {
            return Setting("LicenseFolders.GetUriV3");
        }

        /// <summary>
        /// The value under key; the file is read once.
        /// </summary>
        public static string Setting(string key)
        {
            if (settings == null)
            {
                var read = new Dictionary<string, string>();
                string line;
                using var reader = new StreamReader(Android.App.Application.Context.Assets.Open("servers.properties"));
                while ((line = reader.ReadLine()) != null)
                {
                    // Only the first '=' splits, so "a=b=c" gives key a and value b=c; a line
                    // starting with '=' has separator 0 and is skipped.
                    int separator = line.IndexOf('=');
                    if (separator > 0 && !line.StartsWith("#"))
                    {
                        read[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                    }
                }
                settings = read;
            }
            return settings[key];
        }
    }
}
