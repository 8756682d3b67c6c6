/*
 * Names used to build the get and set storage limit CGI requests and to read their replies: the
 * two CGI paths, the query parameter names, and the element and attribute names looked up when
 * parsing.
 */
namespace IxtaLin.Recordings.Storage.Private
{
    internal class RecordingStorageConstants
    {
        public const string GetRecordingStorageLimitCgiPath = "telvonex-cgi/record/storage/getlimit.cgi";
        public const string SetRecordingStorageLimitCgiPath = "telvonex-cgi/record/storage/setlimit.cgi";

        public const string DiskIdParameterName = "diskid";
        public const string SizeParameterName = "size";
        public const string SchemaVersionParameterName = "schemaversion";

        public const string GetStorageLimitsResponseElementName = "GetStorageLimitsResponse";
        public const string StorageLimitElementName = "StorageLimit";

        /// <summary>
        /// The attribute name and the query parameter name have the same text, but they are
        /// separate constants, so changing one leaves the other alone.
        /// </summary>
        public const string DiskIdAttributeName = "diskid";
        public const string SizeAttributeName = "size";
        public const string UsedSpaceAttributeName = "usedspace";
    }
}
