/*
 * Central table of XML element and attribute names for disk replies, so that parsers and request
 * builders share one spelling. Most names are lower-case and carry no namespace. The health-status
 * names keep mixed case, and the success and error names live in a dedicated disk-properties
 * namespace. XName comparison is case-sensitive and namespace-sensitive, so lookups must use these
 * exact values rather than local strings typed elsewhere.
 */
namespace IxtaLin.Disks.Private
{
    using System.Xml.Linq;

    internal static class DiskXmlNames
    {
        internal static readonly XName Disk = "disk";
        /// <summary>
        /// RequestBuilder also uses this name's LocalName as the query key for job progress
        /// requests, so renaming it changes the request as well as the parsing.
        /// </summary>
        internal static readonly XName DiskId = "diskid";
        internal static readonly XName ComponentId = "componentid";
        internal static readonly XName Name = "name";
        internal static readonly XName TotalSize = "totalsize";
        internal static readonly XName FreeSize = "freesize";
        internal static readonly XName CleanUpLevel = "cleanuplevel";
        internal static readonly XName CleanupMaxAge = "cleanupmaxage";
        internal static readonly XName CleanupPolicy = "cleanuppolicy";
        internal static readonly XName Status = "status";
        internal static readonly XName Full = "full";
        internal static readonly XName Locked = "locked";
        internal static readonly XName ReadOnly = "readonly";
        internal static readonly XName FileSystems = "filesystems";
        internal static readonly XName FileSystem = "filesystem";
        internal static readonly XName RequiredFileSystem = "requiredfilesystem";
        internal static readonly XName RequiredFileSystemSupported = "requiredfssupported";
        internal static readonly XName EncryptionSupported = "encryptionsupported";
        internal static readonly XName EncryptionEnabled = "encryptionenabled";
        internal static readonly XName DiskEncrypted = "diskencrypted";
        internal static readonly XName Group = "group";

        /// <summary>
        /// These four names are mixed case, unlike the rest; a reply element spelled in a different
        /// case will not match them.
        /// </summary>
        internal static readonly XName HealthStatus = "HealthStatus";
        internal static readonly XName ComponentHealthStatus = "ComponentHealthStatus";
        internal static readonly XName HealthStatusResponse = "HealthStatusResponse";
        internal static readonly XName HealthStatusSuccess = "HealthStatusSuccess";

        internal static readonly XName Wear = "wear";
        internal static readonly XName Temperature = "temperature";
        internal static readonly XName OverallHealth = "overallhealth";

        /// <summary>
        /// Success and error names below are built by combining this namespace with a local name,
        /// so an element matches only when the reply puts it in this namespace.
        /// </summary>
        internal static readonly XNamespace BranenorDiskPropertiesNs = "http://www.telvonex.com/branenor/http_cgi/disk/properties1";
        internal static readonly XName GeneralSuccess = BranenorDiskPropertiesNs + "GeneralSuccess";

        internal static readonly XName ErrorElement = BranenorDiskPropertiesNs + "GeneralError";
        internal static readonly XName ErrorCode = BranenorDiskPropertiesNs + "ErrorCode";
        internal static readonly XName ErrorDescription = BranenorDiskPropertiesNs + "ErrorDescription";
    }
}
