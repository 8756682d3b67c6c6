/*
 * Declares a builder that turns each application operation into a NameValueCollection of CGI
 * parameters. Listing and upload take no argument. Start, stop, remove, configuration get/set and
 * license-key upload each take the application name.
 */
using System.Collections.Specialized;
using IxtaLin.Cgi;

namespace IxtaLin.Applications.Private
{
    internal interface IParameterBuilder
    {
        NameValueCollection BuildListInstalledApplicationsParameters();
        NameValueCollection BuildStartApplicationParameters(string applicationName);
        NameValueCollection BuildStopApplicationParameters(string applicationName);
        NameValueCollection BuildUploadApplicationParameters();
        NameValueCollection BuildRemoveApplicationParameters(string applicationName);
        NameValueCollection BuildGetApplicationConfigurationParameters(string applicationName);
        NameValueCollection BuildSetApplicationConfigurationParameters(string applicationName);
        NameValueCollection BuildUploadLicenseKeyParameters(string applicationNaame);
    }
}
