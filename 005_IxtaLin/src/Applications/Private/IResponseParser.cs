/*
 * Declares a parser that turns raw response strings from the application CGI into typed results:
 * installed applications in two list shapes, control, upload, set-configuration and license-key
 * results, and the fetched configuration as an XDocument.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxtaLin.Applications.Private
{
    internal interface IResponseParser    {
        IEnumerable<CameraApplication> ParseListInstalledApplicationsResponse(string response);
        IEnumerable<CameraApplicationV2> ParseListInstalledApplicationsResponseV2(string response);
        ApplicationControlResult ParseApplicationControlResponse(string response);
        ApplicationUploadResult ParseUploadApplicationResponse(string response);
        XDocument ParseGetApplicationConfigurationResponse(string response);
        ApplicationResult ParseSetApplicationConfigurationResponse(string response);
        LicenseKeyUploadResult ParseUploadLicenseKeyResponse(string response);
    }
}
