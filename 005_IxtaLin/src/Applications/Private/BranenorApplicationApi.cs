/*
 * String constants for the device's application management CGI: the paths for upload,
 * configuration, control, license upload and listing, the query keys with their action values, and
 * the capitalized field names for application status, license and identity data. The upload and
 * license paths begin with a slash, while the configuration, control and list paths do not.
 */
namespace IxtaLin.Applications.Private
{
    internal static class BranenorApplicationApi
    {
        internal const string ApplicationUploadPath = "/telvonex-cgi/applications/upload.cgi";
        internal const string ApplicationConfigCgiPath = "telvonex-cgi/vaconfig.cgi";
        internal const string ApplicationControlCgiPath = "telvonex-cgi/applications/control.cgi";
        internal const string LicenseUploadPath = "/telvonex-cgi/applications/license.cgi";
        internal const string ApplicationListCgiPath = "telvonex-cgi/applications/list.cgi";// '.cgi' must be included in URL

        internal const string ActionParameter = "action";
        internal const string UploadAction = "upload";
        internal const string UploadLicenseKeyAction = "uploadlicensekey";
        internal const string GetAction = "get";
        internal const string NameParameter = "name";
        internal const string ListAction = "list";
        internal const string StartAction = "start";
        internal const string StopAction = "stop";
        internal const string RemoveAction = "remove";
        
        internal const string PackageAction = "package";
        internal const string ModifyAction = "modify";
        internal const string ConfigurationPageParameter = "ConfigurationPage";
        
        /// <summary>
        /// The capitalized names from here down are separate from the lowercase query keys above.
        /// NameParameterV2 ("Name") and NameParameter ("name") differ only in case.
        /// </summary>
        internal const string StatusParameter = "Status";
        internal const string LicenseParameter = "License";
        internal const string ApplicationIdParameter = "ApplicationID";
        internal const string VendorParameter = "Vendor";
        internal const string VersionParameter = "Version";
        internal const string NiceNameParameter = "NiceName";
        internal const string NameParameterV2 = "Name";
        /// <summary>
        /// The hyphen is part of this name string.
        /// </summary>
        internal const string LicenseExpirationDateParameter = "LicenseExpiration-Date";
        internal const string ValidationResultParameter = "ValidationResult";
   }
}
