/*
 * Builds a User-Agent of the form ProductName/ProductVersion from the host program's file version
 * info. The value is computed once and shared by all instances.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace IxtaLin.Common.Net.Private
{
    internal class DefaultBranenorUserAgentConfiguration : IBranenorUserAgentConfiguration
    {
        #region Constants

        private const string NameVersionDelimiter = "/";

        #endregion

        #region Members

        public string GetUserAgent()
        {
            return EntryAssemblyUserAgent.Value;
        }

        #endregion

        #region Local methods

        /// <summary>
        /// Lazy defers the file read until the first call and is thread-safe by default, so the
        /// value is read once and then stays fixed.
        /// </summary>
        private static readonly Lazy<string> EntryAssemblyUserAgent = new Lazy<string>(() =>
        {
            // When no entry assembly is available, this library's own assembly is used instead.
            var entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            var fileVersionInfo = FileVersionInfo.GetVersionInfo(entryAssembly.Location);

            // For a product named "Viewer" at version 2.1, the result is "Viewer/2.1".
            return fileVersionInfo.ProductName + NameVersionDelimiter + fileVersionInfo.ProductVersion;
        });

        #endregion
    }
}
