/*
 * Declares one builder per disk operation, each returning the NameValueCollection of query
 * parameters for the matching storage CGI request.
 */
using System.Collections.Specialized;

namespace IxtaLin.Disks.Private
{
    internal interface IRequestBuilder
    {
        NameValueCollection MakeListDisksRequestParameters();

        NameValueCollection MakeGetCapabilitiesRequestParameters(string diskId);

        NameValueCollection MakeSetupMountDiskJobRequestParameters(string diskId);

        NameValueCollection MakeSetupUnmountDiskJobRequestParameters(string diskId);

        /// <summary>
        /// Formatting takes the full DiskFileSystem enum, while the required-file-system builder
        /// takes the narrower RequiredFileSystem.
        /// </summary>
        NameValueCollection MakeSetupFormatDiskJobRequestParameters(string diskId, DiskFileSystem fileSystem);

        /// <summary>
        /// Takes the job id that a mount, unmount or format setup response returned, so it is built
        /// only after one of those jobs exists.
        /// </summary>
        NameValueCollection MakeGetJobProgressRequestParameters(string diskId, int jobId);

        NameValueCollection MakeSetRequiredFileSystemRequestParameters(string diskId, RequiredFileSystem fileSystem);

        NameValueCollection MakeEnableDiskEncryptionRequestParameters(string diskId, string passphrase);

        NameValueCollection MakeDisableDiskEncryptionRequestParameters(string diskId);

        NameValueCollection MakeChangeDiskPassphraseRequestParameters(string diskId, string oldPassphrase, string newPassphrase);

        NameValueCollection MakeUpdateCleanupMaxAgeRequestParameters(string diskId, int cleanupMaxAge);
    }
}
