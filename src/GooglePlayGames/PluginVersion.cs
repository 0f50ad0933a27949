/*
 * Holds the Google Play Games plugin version numbers as compile-time constants.
 */
using UnityEngine;

namespace GooglePlayGames
{
    public class PluginVersion
    {
        public const int VersionInt = 2321;
        public const string VersionString = "0.9.11";
        public const long MinGmsCoreVersionCode = 6111000L;
    }
}
