/*
 * Produces the query parameter collections for the application CGI calls. Each collection carries
 * an action value. Per-application calls add the application name under package for start, stop,
 * remove and license upload, and under name for configuration get and modify.
 */
using System.Collections.Specialized;

namespace IxtaLin.Applications.Private
{
    internal class ParameterBuilder : IParameterBuilder
    {
        /// <summary>
        /// This static collection is handed out by every call and shared by all instances, so
        /// callers must not modify it; the same holds for the list parameters below.
        /// </summary>
        private static readonly NameValueCollection UploadApplicationParameters = new NameValueCollection
        {
            { "action", "upload" },
        };

        private static readonly NameValueCollection InstalledApplicationsParameters = new NameValueCollection
        {
            { "action", "list" },
        };

        public NameValueCollection BuildListInstalledApplicationsParameters()
        {
            return InstalledApplicationsParameters;
        }

        /// <summary>
        /// For example, an application named cam yields action=start and package=cam. A new
        /// collection is built on each call, so callers may change it.
        /// </summary>
        public NameValueCollection BuildStartApplicationParameters(string applicationName)
        {
            return new NameValueCollection
            {
                { "action", "start" },
                { "package", applicationName },
            };
        }

        public NameValueCollection BuildStopApplicationParameters(string applicationName)
        {
            return new NameValueCollection
            {
                { "action", "stop" },
                { "package", applicationName },
            };
        }

        public NameValueCollection BuildUploadApplicationParameters()
        {
            return UploadApplicationParameters;
        }

        public NameValueCollection BuildRemoveApplicationParameters(string applicationName)
        {
            return new NameValueCollection
            {
                { "action", "remove" },
                { "package", applicationName },
            };
        }

        public NameValueCollection BuildGetApplicationConfigurationParameters(string applicationName)
        {
            return new NameValueCollection()
            {
                { "action", "get" },
                { "name", applicationName }
            };
        }

        /// <summary>
        /// Uses the key name rather than package, matching the get call, with action set to modify.
        /// </summary>
        public NameValueCollection BuildSetApplicationConfigurationParameters(string applicationName)
        {
            return new NameValueCollection()
            {
                { "action", "modify" },
                { "name", applicationName }
            };
        }

        public NameValueCollection BuildUploadLicenseKeyParameters(string applicationName)
        {
            return new NameValueCollection()
            {
                { "action", "uploadlicensekey" },
                { "package", applicationName }
            };
        }
    }
}
