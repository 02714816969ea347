// Part of the stand-in for the Autoupdater.NET.Official package (not served here).
using System;

namespace AutoUpdaterDotNET
{
    /// <summary>
    /// Result of one update check. Error is set when the check failed; the other members are
    /// then whatever was known before the failure.
    /// </summary>
    public class UpdateInfoEventArgs : EventArgs
    {
        public Exception Error { get; set; }
        public bool IsUpdateAvailable { get; set; }
        /// <summary>Version offered by the update feed.</summary>
        public string CurrentVersion { get; set; }
        /// <summary>Version of the running program.</summary>
        public Version InstalledVersion { get; set; }
        public string DownloadURL { get; set; }
    }
}
