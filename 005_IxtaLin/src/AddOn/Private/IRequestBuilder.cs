/*
 * Builds one request body per add-on operation from an API version. Listing returns a raw JSON
 * string, install returns a multipart form holding the file, and uninstall, start and stop return
 * JSON content carrying the id and an optional generation.
 */
using System;
using System.Net.Http;

namespace IxtaLin.Addon.Private
{
    internal interface IRequestBuilder
    {
        string MakeListAllAddonsRequestData(Version apiVersion);

        MultipartFormDataContent MakeInstallAddonsRequestData(Version apiVersion, string filePath);

        StringContent MakeUninstallAddonsRequestData(
            Version apiVersion,
            string id,
            int? generation);

        StringContent MakeStartAddonsRequestData(
            Version apiVersion,
            string id,
            int? generation);

        StringContent MakeStopAddonsRequestData(
            Version apiVersion,
            string id,
            int? generation);
    }
}
