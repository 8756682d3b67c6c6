/*
 * Builds CGI query parameters for reading and setting recording storage limits. Both start with
 * schemaversion "1".
 */
namespace IxtaLin.Recordings.Storage.Private
{
    using System.Collections.Specialized;
    using System.Globalization;

    internal static class RecordingStorageRequestBuilder
    {
        private const string SchemaVersion = "1";

        public static NameValueCollection GetRecordingStorageLimitCgiParameter(string? diskId = null)
        {
            // schemaversion is Mandatory, all other are optional.

            var nameValueCollection = new NameValueCollection()
            {
                { "schemaversion", SchemaVersion },
            };

            // A null, empty or whitespace diskId adds no filter, so only schemaversion is sent.
            if (!string.IsNullOrWhiteSpace(diskId))
            {
                nameValueCollection.Add("diskid", diskId!);
            }

            return nameValueCollection;
        }

        /// <summary>
        /// All three keys are always present. The size is formatted with the invariant culture, so
        /// 5000000000 becomes "5000000000" with no group separators.
        /// </summary>
        public static NameValueCollection SetRecordingStorageLimitCgiParameter(string diskId, long size)
        {
            // schemaversion, diskid and size are mandatory.

            return new NameValueCollection()
            {
                { "schemaversion", SchemaVersion },
                { "diskid", diskId },
                { "size", size.ToString(CultureInfo.InvariantCulture) },
            };
        }
    }
}
