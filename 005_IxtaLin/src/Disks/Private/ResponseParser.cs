/*
 * Acts as the front end for disk replies. Each method first rejects a null, empty or
 * whitespace-only reply as a protocol error, then hands the text to a specialised parser. Job
 * set-up replies go to JobResponseParser with a fixed action name. Property updates are passed to
 * a general-success check and return nothing. List, capabilities and health replies are turned
 * into model objects by their own parsers.
 */
namespace IxtaLin.Disks.Private
{
    using System.Collections.Generic;
    using IxtaLin.Common;

    internal class ResponseParser : IResponseParser
    {
        public IEnumerable<Disk> ParseListDisksResponse(string response)
        {
            CheckForEmptyResponse(response, "list disks");

            return DiskParser.ParseListDisksResponse(response);
        }

        public DiskCapabilities ParseGetCapabilitiesResponse(string response, string diskId)
        {
            CheckForEmptyResponse(response, "get capabilities");

            return DiskCapabilitiesParser.ParseGetCapabilitiesResponse(response, diskId);
        }

        /// <summary>
        /// The literals "mount", "unmount" and "format" must match the action attribute in the
        /// reply, because JobResponseParser compares them without regard to case and throws on a
        /// mismatch.
        /// </summary>
        public int ParseSetupMountDiskJobResponse(string response, string diskId)
        {
            CheckForEmptyResponse(response, "set up mount disk job");

            return JobResponseParser.ParseSetUpJobResponse("mount", diskId, response);
        }

        public int ParseSetupUnmountDiskJobResponse(string response, string diskId)
        {
            CheckForEmptyResponse(response, "set up unmount disk job");

            return JobResponseParser.ParseSetUpJobResponse("unmount", diskId, response);
        }

        public int ParseSetupFormatDiskJobResponse(string response, string diskId)
        {
            CheckForEmptyResponse(response, "set up format disk job");

            return JobResponseParser.ParseSetUpJobResponse("format", diskId, response);
        }

        /// <summary>
        /// JobResponseParser selects the job element by this action, so the caller's action must
        /// match the action attribute in the progress reply.
        /// </summary>
        public int ParseGetJobProgressResponse(string response, string action, string diskId, int jobId)
        {
            CheckForEmptyResponse(response, "check job progress");

            return JobResponseParser.ParseGetJobProgressResponse(response, action, diskId, jobId);
        }

        /// <summary>
        /// This and the following update methods yield no data; the reply is handed to
        /// ParseGeneralSuccessResponse purely as a check.
        /// </summary>
        public void ParseSetRequiredFileSystemResponse(string response)
        {
            CheckForEmptyResponse(response, "set required file system");
            DiskPropertiesResponseParser.ParseGeneralSuccessResponse(response);
        }

        public void ParseEnableDiskEncryptionResponse(string response)
        {
            CheckForEmptyResponse(response, "enable disk encryption");
            DiskPropertiesResponseParser.ParseGeneralSuccessResponse(response);
        }

        public void ParseDisableDiskEncryptionResponse(string response)
        {
            CheckForEmptyResponse(response, "disable disk encryption");
            DiskPropertiesResponseParser.ParseGeneralSuccessResponse(response);
        }

        public void ParseChangeDiskPassphraseResponse(string response)
        {
            CheckForEmptyResponse(response, "change disk pass phrase");
            DiskPropertiesResponseParser.ParseGeneralSuccessResponse(response);
        }

        public void ParseUpdateCleanupMaxAgeResponse(string response)
        {
            CheckForEmptyResponse(response, "update cleanup max age");
            DiskPropertiesResponseParser.ParseGeneralSuccessResponse(response);
        }

        public IReadOnlyList<DiskHealth> ParseGetDiskHealthResponse(string response)
        {
            CheckForEmptyResponse(response, "get disk health");

            return DiskHealthParser.ParseGetHealthResponse(response);
        }

        /// <summary>
        /// The description is spliced into the message, for example "Failed to list disks: Empty
        /// response". Because this check runs first, a blank reply is reported as a protocol
        /// failure before JobResponseParser's own argument checks see it.
        /// </summary>
        private static void CheckForEmptyResponse(string response, string requestDescription)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                ExceptionHelper.ThrowProtocolException("Failed to " + requestDescription + ": Empty response");
            }
        }
    }
}
