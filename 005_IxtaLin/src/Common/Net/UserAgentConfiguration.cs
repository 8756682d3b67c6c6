/*
 * Builds a default user-agent string of the form ProductName/ProductVersion from the entry
 * assembly's file version info, computed on first read and then cached.
 */
namespace IxtaLin.Common.Net
{
    using Telvonex.Core.Contracts;

    using System.Reflection;
    using System.Diagnostics;

    using System;

    public static class UserAgentConfiguration
    {
        private static readonly Lazy<String> EntryAssemblyUserAgent = new Lazy<String>(
            () =>
                {
                    // GetEntryAssembly can return null, for example when called from unmanaged
                    // code, so the executing assembly is used instead.
                    Assembly entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(entryAssembly.Location);

                    return fvi.ProductName + NameVersionDelimiter + fvi.ProductVersion;
                });

        /// <summary>
        /// Being a compile-time constant, the delimiter can be used by the lambda above even though
        /// it is declared later.
        /// </summary>
        private const String NameVersionDelimiter = "/";

        public static String DefaultUserAgent
        {
            get
            {
                return EntryAssemblyUserAgent.Value;
            }
        }
    }
}
