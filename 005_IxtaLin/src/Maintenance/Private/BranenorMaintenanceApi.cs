namespace IxtaLin.Maintenance.Private
{
    /// <summary>
    /// Maintenance CGI paths; unlike the server report path, three of them start with a slash.
    /// </summary>
    internal static class BranenorMaintenanceApi
    {
        /// <summary>
        /// The path to Server Report API, without prefix or suffix.
        /// </summary>
        internal const string ServerReportCgiPath = "telvonex-cgi/admin/serverreport.cgi";

        /// <summary>
        /// The path to restart API, without prefix or suffix.
        /// </summary>
        internal const string RestartCgiPath = "/telvonex-cgi/admin/restart.cgi";

        /// <summary>
        /// The path to factorydefault API, without prefix or suffix.
        /// </summary>
        internal const string RestoreCgiPath = "/telvonex-cgi/admin/factorydefault.cgi";

        /// <summary>
        /// Hard factory default path, used for the full reset.
        /// </summary>
        internal const string FactoryDefaultCgiPath = "/telvonex-cgi/admin/hardfactorydefault.cgi";
    }
}
