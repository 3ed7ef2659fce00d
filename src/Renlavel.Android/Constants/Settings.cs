/*
 * Compile-time and startup constants for the app: preference keys, server connection values, the
 * beacon id, data lifetimes and feature switches.
 */
using System;

namespace Renlavel.Android.Constants
{
    public static class Settings
    {
        public const string SplunkMintApiKey = "local";
        /// <summary>
        /// Constants are inlined into callers at compile time, so changing one requires a rebuild
        /// of every project that uses it.
        /// </summary>
        public const string PackageName = "renlavel.android";

        public const string PrefLanguageKey = "pref_language";
        public const string LastForcedQrScanDateKey = "LastForcedQrScanDate";

        /// <summary>
        /// This value and the API values below populate the ServerInfo built in Bootstrapper.
        /// </summary>
        public const string ServerUrl = "http://localhost:5080/";
        public const int ApiVersion = 1;
        public const string ApiUsername = "renlavel";
        public const string ApiPassword = "renlavel";

        /// <summary>
        /// Guid and TimeSpan cannot be const, so these are static readonly, set once when the class
        /// is first used.
        /// </summary>
        public static readonly Guid ForcedClientId = Guid.Empty;
        public static readonly Guid BeaconUUID = new Guid("5a4bcfce-174e-4bac-a814-092e77f6b7e5");

        /// <summary>
        /// Both client intervals are one hour; data kept beyond MaxTimeIntervalToKeepData's 24
        /// hours is past the keep limit.
        /// </summary>
        public static readonly TimeSpan ClientDataExpirationInterval = TimeSpan.FromHours(1);
        public static readonly TimeSpan ClientListDataExpirationInterval = TimeSpan.FromHours(1);
        public static readonly TimeSpan MaxTimeIntervalToKeepData = TimeSpan.FromHours(24);

        /// <summary>
        /// Switches that turn the listed features on or off.
        /// </summary>
        public static readonly bool ShowTutorial = true;
        public static readonly bool ShowQRCode = true;
        public static readonly bool ShowDownloadAllInList = true;
        public static readonly bool ForceClientQrScan = false;
        public static readonly bool SharingEnabled = true;
    }
}
