using System;
using System.Net;
using Rage;

namespace Darkmyre
{
    /// <summary>
    /// Looks up the newest published version of a download.
    /// </summary>
    public static class Versioning
    {
        // The download site's own lookup; DARKMYRE_VERSION_URL can name another, with {0} for the file id.
        const string LookupTemplate = "https://www.lcpdfr.com/applications/downloadsng/interface/api.php?do=checkForUpdates&fileId={0}&textOnly=1";

        /// <summary>The newest version as text, or "0.0.0" when the lookup fails, so nothing newer is shown.</summary>
        public static string GetLatestVersion(int fileId, bool notify)
        {
            var template = Environment.GetEnvironmentVariable("DARKMYRE_VERSION_URL") ?? LookupTemplate;
            try
            {
                using (var client = new WebClient())
                {
                    return client.DownloadString(string.Format(template, fileId)).Trim();
                }
            }
            catch (Exception e)
            {
                Game.LogTrivial("Darkmyre: the version lookup for download " + fileId + " failed: " + e.Message);
                if (notify)
                {
                    Game.DisplayNotification("The version lookup for download " + fileId + " failed.");
                }
                return "0.0.0";
            }
        }
    }
}
