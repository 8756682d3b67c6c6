/*
 * Builds the query parameters for each disk request as a NameValueCollection, one method per
 * operation. Callers send them to the CGI scripts and pass the replies to the matching
 * ResponseParser method. Parameters are added in a fixed order, and values are inserted as given,
 * without validation. Operations that change disk properties add a schemaversion parameter of "1",
 * while the listing, capabilities and job requests do not.
 */
namespace IxtaLin.Disks.Private
{
    using System.Collections.Specialized;
    using System.Globalization;
    using Telvonex.Core.Contracts;

    internal class RequestBuilder : IRequestBuilder
    {
        /// <summary>
        /// Asks for every disk at once by passing the literal "all" as the disk id.
        /// </summary>
        public NameValueCollection MakeListDisksRequestParameters()
        {
            return new NameValueCollection
            {
                { "diskid", "all" }
            };
        }

        public NameValueCollection MakeGetCapabilitiesRequestParameters(string diskId)
        {
            return new NameValueCollection
            {
                { "diskid", diskId }
            };
        }

        /// <summary>
        /// Mount and unmount differ only in the action value. The reply's action attribute is later
        /// compared with the literal ResponseParser passes for each job type.
        /// </summary>
        public NameValueCollection MakeSetupMountDiskJobRequestParameters(string diskId)
        {
            return new NameValueCollection
            {
                { "action", "mount" },
                { "diskid", diskId }
            };
        }

        public NameValueCollection MakeSetupUnmountDiskJobRequestParameters(string diskId)
        {
            return new NameValueCollection
            {
                { "action", "unmount" },
                { "diskid", diskId }
            };
        }

        /// <summary>
        /// Only the disk id and file system are sent, with no action entry, unlike mount and
        /// unmount.
        /// </summary>
        public NameValueCollection MakeSetupFormatDiskJobRequestParameters(string diskId, DiskFileSystem fileSystem)
        {
            NameValueCollection requestParameters = new NameValueCollection
            {
                { "diskid", diskId }
            };

            // Values are written in lower case here, whereas FileSystemParser reads replies by
            // upper-casing them.
            switch (fileSystem)
            {
                case DiskFileSystem.Cifs:
                    requestParameters.Add("filesystem", "cifs");
                    break;

                case DiskFileSystem.Ext4:
                    requestParameters.Add("filesystem", "ext4");
                    break;

                case DiskFileSystem.Vfat:
                    requestParameters.Add("filesystem", "vfat");
                    break;

                case DiskFileSystem.Xfs:
                    requestParameters.Add("filesystem", "xfs");
                    break;

                // Illegal, Unknown and any other value reach Asserter.Fail; if that call returns,
                // the collection goes back without a filesystem entry.
                default:
                    Asserter.Fail("Unknown or illegal {0}", nameof(DiskFileSystem));
                    break;
            }

            return requestParameters;
        }

        /// <summary>
        /// Keys come from the XML name tables, so the query uses "diskid" and "jobid". The id is
        /// formatted with the invariant culture, so 1234 stays "1234" with no group separators.
        /// </summary>
        public NameValueCollection MakeGetJobProgressRequestParameters(string diskId, int jobId)
        {
            return new NameValueCollection
            {
                { DiskXmlNames.DiskId.LocalName, diskId },
                { JobXmlNames.JobId.LocalName, jobId.ToString(CultureInfo.InvariantCulture) }
            };
        }

        public NameValueCollection MakeSetRequiredFileSystemRequestParameters(string diskId, RequiredFileSystem fileSystem)
        {
            return new NameValueCollection
            {
                { "schemaversion", "1" },
                { "diskid", diskId },
                { "filesystem", GetFileSystemString(fileSystem) }
            };
        }

        public NameValueCollection MakeEnableDiskEncryptionRequestParameters(string diskId, string passphrase)
        {
            return new NameValueCollection
            {
                { "schemaversion", "1" },
                { "diskid", diskId },
                { "passphrase", passphrase }
            };
        }

        public NameValueCollection MakeDisableDiskEncryptionRequestParameters(string diskId)
        {
            return new NameValueCollection
            {
                { "schemaversion", "1" },
                { "diskid", diskId }
            };
        }

        public NameValueCollection MakeChangeDiskPassphraseRequestParameters(string diskId, string oldPassphrase, string newPassphrase)
        {
            return new NameValueCollection
            {
                { "schemaversion", "1" },
                { "diskid", diskId },
                { "oldpassphrase", oldPassphrase },
                { "newpassphrase", newPassphrase }
            };
        }

        /// <summary>
        /// The age is sent under the key "maxage" and formatted invariantly, so 30 becomes "30"; no
        /// range check is made, and 0 or negative values are sent as they are.
        /// </summary>
        public NameValueCollection MakeUpdateCleanupMaxAgeRequestParameters(string diskId, int cleanupMaxAge)
        {
            return new NameValueCollection
            {
                { "schemaversion", "1" },
                { "diskid", diskId },
                { "maxage", cleanupMaxAge.ToString(CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// Only Ext4 and Vfat have their own strings; every other RequiredFileSystem value is sent
        /// as "none".
        /// </summary>
        private static string GetFileSystemString(RequiredFileSystem fileSystem)
        {
            switch (fileSystem)
            {
                case RequiredFileSystem.Ext4:
                    return "ext4";

                case RequiredFileSystem.Vfat:
                    return "vfat";

                default:
                    return "none";
            }
        }
    }

    /// <summary>
    /// Upper-case counterparts of the lower-case values that GetFileSystemString sends.
    /// </summary>
    internal class RequiredFileSystemStrings
    {
        internal const string None = "NONE";
        internal const string Ext4 = "EXT4";
        internal const string Vfat = "VFAT";
    }
}
