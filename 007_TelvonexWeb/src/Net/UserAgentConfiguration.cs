using System;
using System.Diagnostics;
using System.Reflection;

namespace Telvonex.Web.Net {
    
    /// <summary>
    /// Helper class that manages default user agent.
    /// </summary>
    public static class UserAgentConfiguration {
        

        /// <summary>
        /// Placed between product name and product version, so a product named "Tool" at version
        /// "1.2" yields "Tool/1.2".
        /// </summary>
        const string NameVersionDelimiter = "/";


        /// <summary>
        /// Gets the default user agent.
        /// </summary>
        public static string DefaultUserAgent { get { return EntryAssemblyUserAgent.Value; } }


        /// <summary>
        /// lazy evaluated version of the assembly's entry or executing assembly, depending on whatever is available first
        /// </summary>
        static readonly Lazy<string> EntryAssemblyUserAgent = new Lazy<string>(() => {

            //get the first assembly available
            var assemblyFromStack = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            //get the version info for this assembly
            var infoFromAssembly = FileVersionInfo.GetVersionInfo(assemblyFromStack.Location);

            //name of the assembly
            var name = infoFromAssembly.ProductName;

            //version of the assembly
            var version = infoFromAssembly.ProductVersion;

            //join everything and return
            return $"{name}{NameVersionDelimiter}{version}";
        });
    }
}
