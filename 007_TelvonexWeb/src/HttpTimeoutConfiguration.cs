using System;

namespace Telvonex.Web
{
    /// <summary>
    /// Process-wide timeouts read at each request, so a change affects every request started
    /// afterwards.
    /// </summary>
    public static class HttpTimeoutConfiguration
    {
        static HttpTimeoutConfiguration()
        {
            // The default of 30 seconds is used for ordinary requests, including all three OAuth
            // sign-ins.
            HttpTimeout = TimeSpan.FromSeconds(30);
            // Firmware downloads take longer, so they get 10 minutes by default.
            HttpFirmwareDownloadTimeout = TimeSpan.FromMinutes(10);
        }

        /// <summary>
        /// Gets or sets general timeout value for http requests.
        /// </summary>
        public static TimeSpan HttpTimeout { get; set; }

        /// <summary>
        /// Gets or sets timeout value for firmware download.
        /// This value overrides general <see cref="HttpTimeout"/>.
        /// </summary>
        public static TimeSpan HttpFirmwareDownloadTimeout { get; set; }
    }
}
