/*
 * Turns an API version and operation arguments into HTTP request bodies. Every method formats the
 * version with two components, so a version of 1.0 or 1.0.3 is sent as "1.0". Listing gives a
 * plain JSON string and install a multipart form. Uninstall, start and stop follow one pattern:
 * they wrap id and generation in IdParameter, place it under params of the matching request, and
 * serialize it through CreateStringContent.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        /// <summary>
        /// Count of version components given to Version.ToString, which keeps only major and minor.
        /// </summary>
        private const int MajorAndMinor = 2;

        public string MakeListAllAddonsRequestData(Version apiVersion)
        {
            return JsonConvert.SerializeObject(new ListAllAddonsRequestData()
            {
                ApiVersion = apiVersion.ToString(MajorAndMinor),
                Method = BranenorAddonApi.MethodGetInfo
            });
        }

        public MultipartFormDataContent MakeInstallAddonsRequestData(Version apiVersion, string filePath)
        {
            var installRequest = new InstallAddonRequest(apiVersion.ToString(MajorAndMinor));
            // The form holds two parts: "data" with the JSON of apiVersion and the install method,
            // and "filedata" with the raw file bytes under the file's own name.
            var content = new MultipartFormDataContent();

            content.Add(CreateStringContent(installRequest), BranenorAddonApi.InstallAddonDataPartName);

            // The whole file is read into memory here, so a missing or unreadable path throws
            // before any content reaches the caller.
            byte[] addonFileContent = File.ReadAllBytes(filePath);
            var fileContent = new ByteArrayContent(addonFileContent, 0, addonFileContent.Length);
            content.Add(fileContent, BranenorAddonApi.InstallAddonFileDataPartName, Path.GetFileName(filePath));

            return content;
        }

        public StringContent MakeUninstallAddonsRequestData(
            Version apiVersion,
            string id,
            int? generation)
        {
            var idParameter = new IdParameter(id, generation);
            // ToString throws if the version has fewer than MajorAndMinor parts.
            var uninstallRequest = new UninstallAddonRequest(apiVersion.ToString(MajorAndMinor), idParameter);
            return CreateStringContent(uninstallRequest);
        }

        public StringContent MakeStartAddonsRequestData(
            Version apiVersion,
            string id,
            int? generation)
        {
            var idParameter = new IdParameter(id, generation);
            var startRequest = new StartAddonRequest(apiVersion.ToString(MajorAndMinor), idParameter);
            return CreateStringContent(startRequest);
        }

        public StringContent MakeStopAddonsRequestData(
            Version apiVersion,
            string id,
            int? generation)
        {
            var idParameter = new IdParameter(id, generation);
            var stopRequest = new StopAddonRequest(apiVersion.ToString(MajorAndMinor), idParameter);
            return CreateStringContent(stopRequest);
        }

        /// <summary>
        /// Every JSON body shares this path, so each one goes out as UTF-8 with the
        /// application/json content type.
        /// </summary>
        private static StringContent CreateStringContent(AddonRequestBase request)
        {
            return new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, BranenorAddonApi.JsonContentType);
        }
    }
}
