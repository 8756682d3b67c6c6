/*
 * Builds the user-agent string from the running process's executable version info, as product
 * name, a slash and product version. It is computed on the first GetUserAgent call and reused for
 * the rest of the process.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Telvonex.Web.Net
{
    public class DefaultWebUserAgentConfiguration : IWebUserAgentConfiguration
    {
        private const string NameVersionDelimiter = "/";

        private static readonly Lazy<string> EntryAssemblyUserAgent = new Lazy<string>(() =>
        {
            string currentProcessPath = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
            if (string.IsNullOrEmpty(currentProcessPath))
            {
                // Lazy caches this failure, so every later GetUserAgent call rethrows it.
                throw new FileNotFoundException("Can not find current process path using main module");
            }

            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(currentProcessPath);
            return fileVersionInfo.ProductName + NameVersionDelimiter + fileVersionInfo.ProductVersion;
        });

        public string GetUserAgent() => EntryAssemblyUserAgent.Value;
    }
}
