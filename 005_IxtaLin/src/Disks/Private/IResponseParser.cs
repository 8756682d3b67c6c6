/*
 * Declares one parser per storage CGI response body. Setup parsers return a job id that later
 * feeds job-progress requests, and the void parsers return nothing.
 */
using System.Collections.Generic;

namespace IxtaLin.Disks.Private
{
    internal interface IResponseParser
    {
        IEnumerable<Disk> ParseListDisksResponse(string response);

        DiskCapabilities ParseGetCapabilitiesResponse(string response, string diskId);

        int ParseSetupMountDiskJobResponse(string response, string diskId);
        int ParseSetupUnmountDiskJobResponse(string response, string diskId);
        int ParseSetupFormatDiskJobResponse(string response, string diskId);
        /// <summary>
        /// Receives the same action, disk id and job id that were used to build the progress
        /// request, along with the body.
        /// </summary>
        int ParseGetJobProgressResponse(string response, string action, string diskId, int jobId);

        void ParseSetRequiredFileSystemResponse(string response);

        void ParseEnableDiskEncryptionResponse(string response);
        void ParseDisableDiskEncryptionResponse(string response);
        void ParseChangeDiskPassphraseResponse(string response);

        void ParseUpdateCleanupMaxAgeResponse(string response);

        IReadOnlyList<DiskHealth> ParseGetDiskHealthResponse(string response);
    }
}
