/*
 * Manages applications on a device over CGI: listing, starting, stopping, removing and uploading
 * them, reading and writing their configuration, and installing license keys. Each public method
 * validates its arguments, logs the action and gets query parameters from the parameter builder.
 * It then sends them through the CGI client to a fixed script path and hands the returned text or
 * content to the response parser. Start, stop and remove share the control script and differ only
 * in the action value, and the older listing and both configuration calls share the vaconfig
 * script. The client keeps no state beyond its three injected collaborators.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;

namespace IxtaLin.Applications.Private
{
    internal class ApplicationClient : IApplicationClient
    {
        /// <summary>
        /// Content type declared for the configuration post, whose body is the XML document's text.
        /// </summary>
        private const string ApplicationXWWWFormUrlEncoded = "application/x-www-form-urlencoded";
        private readonly ICgiClient cgiClient;
        private readonly IParameterBuilder parameterBuilder;
        private readonly IResponseParser responseParser;

        /// <summary>
        /// All three collaborators are required, and the Parameter guards reject null before any
        /// field is set.
        /// </summary>
        public ApplicationClient(IParameterBuilder parameterBuilder, IResponseParser responseParser, ICgiClient cgiClient)
        {
            Parameter.RequiresNotNull(parameterBuilder, nameof(parameterBuilder));
            Parameter.RequiresNotNull(responseParser, nameof(responseParser));
            Parameter.RequiresNotNull(cgiClient, nameof(cgiClient));

            this.parameterBuilder = parameterBuilder;
            this.responseParser = responseParser;
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Older listing: queries vaconfig.cgi with the builder's list action and chains the parser
        /// onto the request task, so the result is the parsed collection rather than raw text.
        /// </summary>
        public Task<IEnumerable<CameraApplication>> ListInstalledApplicationsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info("List installed applications on: {0}", device);

            var parameters = this.parameterBuilder.BuildListInstalledApplicationsParameters();
            return this.cgiClient
                .GetStringAsync(device, "telvonex-cgi/vaconfig.cgi", parameters, ct)
                .Then(response => this.responseParser.ParseListInstalledApplicationsResponse(response));
        }

        /// <summary>
        /// Newer listing: calls applications/list.cgi with an empty parameter collection, awaits
        /// the text and parses it into CameraApplicationV2 records. Unlike the older listing, it
        /// logs only the device address.
        /// </summary>
        public async Task<IEnumerable<CameraApplicationV2>> ListInstalledApplicationsV2Async(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info("List installed applications on: {0}", device.Address);

            var parameters = new NameValueCollection();
            var response = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/applications/list.cgi", parameters, ct);

            return this.responseParser.ParseListInstalledApplicationsResponseV2(response);
        }

        /// <summary>
        /// Sends action=start with the application name as package to control.cgi and parses the
        /// reply into an ApplicationControlResult.
        /// </summary>
        public Task<ApplicationControlResult> StartApplicationAsync(BranenorDevice device, string applicationName,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(applicationName, nameof(applicationName));

            Log.Info("Start application: {0} on: {1}", applicationName, device);

            var parameters = this.parameterBuilder.BuildStartApplicationParameters(applicationName);
            return this.cgiClient
                .GetStringAsync(device, "telvonex-cgi/applications/control.cgi", parameters, ct)
                .Then(response => this.responseParser.ParseApplicationControlResponse(response));
        }

        /// <summary>
        /// Same script and parsing as start, with action=stop.
        /// </summary>
        public Task<ApplicationControlResult> StopApplicationAsync(BranenorDevice device, string applicationName,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(applicationName, nameof(applicationName));

            Log.Info("Stop application: {0} on: {1}", applicationName, device);

            var parameters = this.parameterBuilder.BuildStopApplicationParameters(applicationName);
            return this.cgiClient
                .GetStringAsync(device, "telvonex-cgi/applications/control.cgi", parameters, ct)
                .Then(response => this.responseParser.ParseApplicationControlResponse(response));
        }

        /// <summary>
        /// Uploads an application package as a multipart body under the upload action, passing the
        /// dedicated application upload timeout to the CGI client.
        /// </summary>
        public async Task<ApplicationUploadResult> UploadApplicationAsync(BranenorDevice device,
            Func<Stream> applicationStreamProvider, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(applicationStreamProvider, nameof(applicationStreamProvider));

            Log.Info("Upload application to: {0}", device);

            // Each time this factory is invoked, applicationStreamProvider is called again and its
            // stream is wrapped in a new multipart body.
            Func<HttpContent> contentProvider = () =>
                BuildUploadApplicationFormDataContent(new StreamContent(applicationStreamProvider.Invoke()));

            var content = await this.cgiClient
                .UploadStreamAsync(device, "/telvonex-cgi/applications/upload.cgi", contentProvider, this.parameterBuilder.BuildUploadApplicationParameters(), ct, HttpTimeoutConfiguration.HttpApplicationUploadTimeout);

            return this.responseParser.ParseUploadApplicationResponse(content);
        }

        /// <summary>
        /// Reuses control.cgi with action=remove; the log line names only the device, not the
        /// application.
        /// </summary>
        public Task<ApplicationControlResult> RemoveApplicationAsync(BranenorDevice device, string applicationName,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(applicationName, nameof(applicationName));

            Log.Info("Remove application from: {0}", device);

            var parameters = this.parameterBuilder.BuildRemoveApplicationParameters(applicationName);
            return this.cgiClient
                .GetStringAsync(device, "telvonex-cgi/applications/control.cgi", parameters, ct)
                .Then(response => this.responseParser.ParseApplicationControlResponse(response));
        }

        /// <summary>
        /// Reads an application's configuration from vaconfig.cgi using action=get and the
        /// application name, and parses the reply into an XDocument.
        /// </summary>
        public Task<XDocument> GetApplicationConfigurationAsync(BranenorDevice device, string applicationName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(applicationName, nameof(applicationName));

            Log.Info("Get application configuration for: {0} from: {1}", applicationName, device);

            var parameters = this.parameterBuilder.BuildGetApplicationConfigurationParameters(applicationName);
            return this.cgiClient
                .GetStringAsync(device, "telvonex-cgi/vaconfig.cgi", parameters, ct)
                .Then(response => this.responseParser.ParseGetApplicationConfigurationResponse(response));
        }

        /// <summary>
        /// Posts the configuration document's text to vaconfig.cgi with action=modify in the query,
        /// then parses the reply into an ApplicationResult.
        /// </summary>
        public Task<ApplicationResult> SetApplicationConfigurationAsync(BranenorDevice device, string applicationName, XDocument configuration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(applicationName, nameof(applicationName));
            Parameter.RequiresNotNull(configuration, nameof(configuration));

            Log.Info("Set application configuration for: {0} on: {1}", applicationName, device);

            var parameters = this.parameterBuilder.BuildSetApplicationConfigurationParameters(applicationName);
            return this.cgiClient
                .PostStringAsync(device, "telvonex-cgi/vaconfig.cgi", ApplicationXWWWFormUrlEncoded, parameters,
                    configuration.ToString(), ct, default, true, true)
                .Then(response => this.responseParser.ParseSetApplicationConfigurationResponse(response));
        }

        /// <summary>
        /// Sends the license key stream as given to license.cgi with action=uploadlicensekey;
        /// unlike the application upload, no timeout argument is passed.
        /// </summary>
        public async Task<LicenseKeyUploadResult> UploadAndInstallLicenseKeyAsync(BranenorDevice device, Stream licenseKey,
            string applicationName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(licenseKey, nameof(licenseKey));
            Parameter.RequiresNotNull(applicationName, nameof(applicationName));

            Log.Info("Upload and install license key for: {0} on: {1}", applicationName, device);

            var parameters = this.parameterBuilder.BuildUploadLicenseKeyParameters(applicationName);

            var content = await this.cgiClient.UploadStreamAsync(device, "/telvonex-cgi/applications/license.cgi", licenseKey, parameters, ct);

            return this.responseParser.ParseUploadLicenseKeyResponse(content);
        }

        /// <summary>
        /// Wraps the package stream as the only part of a multipart body, named data with file name
        /// file.bin. Both names are passed with their double quotes already included.
        /// </summary>
        private static MultipartFormDataContent BuildUploadApplicationFormDataContent(
            StreamContent applicationStreamContent)
        {
            return new MultipartFormDataContent
            {
                { applicationStreamContent, "\"data\"", "\"file.bin\"" },
            };
        }
    }
}
