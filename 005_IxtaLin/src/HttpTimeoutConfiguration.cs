/*
 * Holds process-wide, settable timeouts for HTTP operations; the static constructor sets the
 * defaults before first use, and any assignment replaces the value for every later reader in the
 * process.
 */
using System;

namespace IxtaLin
{
    public static class HttpTimeoutConfiguration
    {
        static HttpTimeoutConfiguration()
        {
            // Defaults range from 30 seconds here up to 5 minutes for the report and firmware
            // upgrade timeouts.
            HttpTimeout = TimeSpan.FromSeconds(30);
            HttpApplicationUploadTimeout = TimeSpan.FromMinutes(2);
            HttpServerReportTimeout = TimeSpan.FromMinutes(5);
            HttpListRecordingsTimeout = TimeSpan.FromMinutes(1);
            HttpFirmwareUpgradeTimeout = TimeSpan.FromMinutes(5);
            HttpTelvonexNSTimeout = TimeSpan.FromSeconds(90);
        }
        public static TimeSpan HttpTimeout { get; set; }
        public static TimeSpan HttpApplicationUploadTimeout { get; set; }
        public static TimeSpan HttpServerReportTimeout { get; set; }
        public static TimeSpan HttpListRecordingsTimeout { get; set; }
        public static TimeSpan HttpFirmwareUpgradeTimeout { get; set; }
        public static TimeSpan HttpTelvonexNSTimeout { get; set; }
    }
}
