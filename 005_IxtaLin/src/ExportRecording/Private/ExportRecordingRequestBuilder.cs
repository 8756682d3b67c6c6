/*
 * Turns ExportRecordingOptions into query parameters for the export CGIs. Both option builders
 * check the same fields. Both send the schema version, recording id, disk id, format text and
 * start time, and add stoptime only when it is set. The external variant also sends a fixed
 * external disk id and, when not empty, the target file path. MakeGetJobStatusParameters pairs the
 * schema version with a job id.
 */
using System.Collections.Specialized;
using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace IxtaLin.ExportRecording.Private
{
    internal class ExportRecordingRequestBuilder : IExportRecordingRequestBuilder
    {
        /// <summary>
        /// Sent as schemaversion in every collection built here.
        /// </summary>
        private const string SchemaVersion = "1";
        /// <summary>
        /// The external target is always this fixed id, and the options have no field to choose
        /// another.
        /// </summary>
        private const string ExternalDiskId = "USB_DISK";

        public NameValueCollection MakeExportRecordingCgiParameters(ExportRecordingOptions options)
        {
            Parameter.RequiresNotNull(options);
            Parameter.RequiresNotNullOrWhiteSpace(options.RecordingId);
            Parameter.RequiresNotNullOrWhiteSpace(options.DiskId);
            // Only Unknown is rejected here; any other format the converter does not map still
            // throws InvalidOperationException while the collection is built.
            Parameter.Requires(options.ExportFormat != ExportFormat.Unknown);

            
            var parameters = new NameValueCollection
            {
                {"schemaversion", SchemaVersion},
                {"recordingid", options.RecordingId},
                {"diskid", options.DiskId},
                {"exportformat", ExportFormatConverter.Convert(options.ExportFormat)},
                {"starttime", DateTimeHelper.ToCgiTimeText(options.StartTime)}
            };

            // When StopTime is null the stoptime key is left out entirely rather than sent empty.
            if (options.StopTime.HasValue)
                parameters.Add("stoptime", DateTimeHelper.ToCgiTimeText(options.StopTime.Value));

            return parameters;
        }

        public NameValueCollection MakeGetJobStatusParameters(string jobId)
        {
            // Only null is rejected, so an empty or blank job id is still sent.
            Parameter.RequiresNotNull(jobId);
            return new NameValueCollection {{"schemaversion", SchemaVersion}, {"jobid", jobId}};
        }
        public NameValueCollection MakeExternalExportRecordingCgiParameters(ExportRecordingOptions options)
        {
            Parameter.RequiresNotNull(options);
            Parameter.RequiresNotNullOrWhiteSpace(options.RecordingId);
            Parameter.RequiresNotNullOrWhiteSpace(options.DiskId);
            Parameter.Requires(options.ExportFormat != ExportFormat.Unknown);


            var parameters = new NameValueCollection
            {
                {"schemaversion", SchemaVersion},
                {"recordingid", options.RecordingId},
                {"diskid", options.DiskId},
                {"externaldiskid", ExternalDiskId},
                {"exportformat", ExportFormatConverter.Convert(options.ExportFormat)},
                {"starttime", DateTimeHelper.ToCgiTimeText(options.StartTime)},
            };

            if (options.StopTime.HasValue)
                parameters.Add("stoptime", DateTimeHelper.ToCgiTimeText(options.StopTime.Value));

            // Null and empty paths both omit the key, but a whitespace-only path is still sent.
            if (!string.IsNullOrEmpty(options.FilePath))
                parameters.Add("filepath", options.FilePath);

            return parameters;
        }
    }
}
