/*
 * Sends the export-recording CGI calls to a device. Options pass through the request builder to
 * become query parameters, and the CGI client sends them. Text replies go through the response
 * parser into an ExportCgiResult. Recording downloads return the raw stream instead. Exporting to
 * an external disk returns a job id, which is then passed to GetStatusOfExportJobAsync to read
 * that job's status and progress.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using IxtaLin.Common;

namespace IxtaLin.ExportRecording.Private
{
    internal class ExportRecordingClient : IExportRecordingClient
    {
        public ExportRecordingClient(
            IExportRecordingRequestBuilder requestBuilder,
            ICgiClient cgiClient, IResponseParser responseParser)
        {
            Parameter.RequiresNotNull(requestBuilder);
            Parameter.RequiresNotNull(cgiClient);
            this.requestBuilder = requestBuilder;
            this.cgiClient = cgiClient;
            this.responseParser = responseParser;
        }

        public async Task<Stream> GetRecordingAsync(BranenorDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(options);

            // Download and properties build the same parameters from the same options, so the
            // properties call describes the range that GetRecordingAsync would stream.
            var parameters = this.requestBuilder.MakeExportRecordingCgiParameters(options);

            // This is the only call here that passes HttpTimeoutConfiguration.HttpTimeout. The
            // stream is handed straight back to the caller.
            return await this.cgiClient.GetStreamAsync(device, "telvonex-cgi/record/export/exportrecording.cgi", parameters, ct,
                HttpTimeoutConfiguration.HttpTimeout);
        }

        public async Task<ExportCgiResult<ExportRecordingProperties>> GetExportRecordingPropertiesAsync(
            BranenorDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(options);

            var parameters = this.requestBuilder.MakeExportRecordingCgiParameters(options);

            var response =
                await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/export/properties.cgi", parameters, ct);

            // Whether a device-side error becomes Error in the result or an exception is left to
            // the response parser.
            return this.responseParser.ParseExportRecordingPropertiesResponse(response);
        }

        private readonly ICgiClient cgiClient;
        private readonly IResponseParser responseParser;
        private readonly IExportRecordingRequestBuilder requestBuilder;

        public async Task<ExportCgiResult<string>> ExportRecordingToExternalDiskAsync(BranenorDevice device,
            ExportRecordingOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(options);

            // The external builder adds the fixed external disk id and, when set, the file path.
            var parameters = this.requestBuilder.MakeExternalExportRecordingCgiParameters(options);

            var response = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/export/exporttoexternal.cgi", parameters, ct);

            // The job id in the result's Data is the value GetStatusOfExportJobAsync takes as
            // jobId.
            return this.responseParser.ParseExportRecordingExternalJobIdResponse(response);
        }

        public async Task<ExportCgiResult<JobStatus>> GetStatusOfExportJobAsync(BranenorDevice device, string jobId,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(jobId);

            var parameters = this.requestBuilder.MakeGetJobStatusParameters(jobId);

            var response = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/export/getjobstatus.cgi", parameters, ct);

            return this.responseParser.ParseGetJobStatusResponse(response);
        }
    }
}
