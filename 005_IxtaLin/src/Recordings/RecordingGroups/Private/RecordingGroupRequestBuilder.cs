/*
 * Turns recording-group requests into CGI query parameters. Every collection starts with
 * schemaversion "1", and the other keys follow in a fixed order. Create and update treat absent
 * values differently. Create leaves out null, empty and whitespace strings. Update leaves out only
 * null strings, so an empty string is still sent as an empty value. In both cases a number is sent
 * only when it has a value, and it is formatted with the invariant culture.
 */
namespace IxtaLin.Recordings.RecordingGroups.Private
{
    using System.Collections.Specialized;
    using System.Globalization;
    using Telvonex.Core.Contracts;

    internal static class RecordingGroupRequestBuilder
    {
        private const string SchemaVersion = "1";

        /// <summary>
        /// With recordingGroupId "7" the result is schemaversion=1 and recordinggroupid=7. With
        /// null, "" or "  " only schemaversion is present.
        /// </summary>
        public static NameValueCollection GetListCgiParameters(string? recordingGroupId)
        {
            // Only Schemaversion is Mandatory, all other are optional.

            var nameValueCollection = new NameValueCollection
            {
                { "schemaversion", SchemaVersion },
            };

            if (!string.IsNullOrWhiteSpace(recordingGroupId))
            {
                nameValueCollection.Add("recordinggroupid", recordingGroupId);
            }

            return nameValueCollection;
        }

        /// <summary>
        /// The id is checked here as well as in the client, because this builder can be called on
        /// its own.
        /// </summary>
        public static NameValueCollection GetDeleteCgiParameters(string recordingGroupId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(recordingGroupId);

            // Schemaversion and Recordinggroupid are mandatory.
            return new NameValueCollection
            {
                { "schemaversion", SchemaVersion },
                { "recordinggroupid", recordingGroupId },
            };
        }

        /// <summary>
        /// Builds the shared create and update style fields first and adds diskid last. For
        /// example, an Id of "g1" and a disk "SD_DISK" give schemaversion, recordinggroupid, the
        /// optional fields, and then diskid.
        /// </summary>
        public static NameValueCollection GetCreateCgiParameters(
            CreateRecordingGroupRequest createRecordingGroupRequest,
            string diskId)
        {
            Parameter.RequiresNotNull(createRecordingGroupRequest);
            Parameter.RequiresNotNull(diskId);

            var nameValueCollection = GetCgiParameters(createRecordingGroupRequest);
            nameValueCollection.Add("diskid", diskId);

            return nameValueCollection;
        }

        /// <summary>
        /// recordinggroupid is always sent, taken from the non-nullable Id. Each later field is
        /// added only when it is not null.
        /// </summary>
        public static NameValueCollection GetUpdateCgiParameters(UpdateRecordingGroupRequest updateRecordingGroupRequest)
        {
            Parameter.RequiresNotNull(updateRecordingGroupRequest);

            // Schemaversion and Recordinggroupid are the only mandatory parameters.
            var nameValueCollection = new NameValueCollection
            {
                { "schemaversion", SchemaVersion },
                { "recordinggroupid", updateRecordingGroupRequest.Id },
            };

            // This test is a null check, not IsNullOrWhiteSpace, so Description "" is sent as
            // description= with an empty value. The create path would drop it.
            if (updateRecordingGroupRequest.Description != null)
            {
                nameValueCollection.Add("description", updateRecordingGroupRequest.Description);
            }

            if (updateRecordingGroupRequest.NiceName != null)
            {
                nameValueCollection.Add("nicename", updateRecordingGroupRequest.NiceName);
            }

            if (updateRecordingGroupRequest.Postduration != null)
            {
                // An int formatted with InvariantCulture yields plain digits and a leading minus
                // sign, so 30 becomes "30" and -1 becomes "-1" whatever the thread culture is.
                nameValueCollection.Add("postduration", updateRecordingGroupRequest.Postduration?.ToString(CultureInfo.InvariantCulture));
            }

            if (updateRecordingGroupRequest.Preduration != null)
            {
                nameValueCollection.Add("preduration", updateRecordingGroupRequest.Preduration?.ToString(CultureInfo.InvariantCulture));
            }

            if (updateRecordingGroupRequest.RetentionTime != null)
            {
                nameValueCollection.Add("retentiontime", updateRecordingGroupRequest.RetentionTime?.ToString(CultureInfo.InvariantCulture));
            }

            if (updateRecordingGroupRequest.StreamOptions != null)
            {
                nameValueCollection.Add("streamoptions", updateRecordingGroupRequest.StreamOptions);
            }

            return nameValueCollection;
        }

        /// <summary>
        /// Shared by the create path only. It leaves out blank strings, including whitespace-only
        /// ones, and leaves out null numbers. A Preduration of 0 is still sent, because only null
        /// is skipped.
        /// </summary>
        private static NameValueCollection GetCgiParameters(CreateRecordingGroupRequest createRecordingGroupRequest)
        {
            Parameter.RequiresNotNull(createRecordingGroupRequest);

            var nameValueCollection = new NameValueCollection
            {
                { "schemaversion", SchemaVersion },
            };

            if (!string.IsNullOrWhiteSpace(createRecordingGroupRequest.Id))
            {
                nameValueCollection.Add("recordinggroupid", createRecordingGroupRequest.Id);
            }

            if (!string.IsNullOrWhiteSpace(createRecordingGroupRequest.Description))
            {
                nameValueCollection.Add("description", createRecordingGroupRequest.Description);
            }

            if (!string.IsNullOrWhiteSpace(createRecordingGroupRequest.NiceName))
            {
                nameValueCollection.Add("nicename", createRecordingGroupRequest.NiceName);
            }

            if (createRecordingGroupRequest.Postduration != null)
            {
                nameValueCollection.Add("postduration", createRecordingGroupRequest.Postduration?.ToString(CultureInfo.InvariantCulture));
            }

            if (createRecordingGroupRequest.Preduration != null)
            {
                nameValueCollection.Add("preduration", createRecordingGroupRequest.Preduration?.ToString(CultureInfo.InvariantCulture));
            }

            if (createRecordingGroupRequest.RetentionTime != null)
            {
                nameValueCollection.Add("retentiontime", createRecordingGroupRequest.RetentionTime?.ToString(CultureInfo.InvariantCulture));
            }

            if (!string.IsNullOrWhiteSpace(createRecordingGroupRequest.StreamOptions))
            {
                nameValueCollection.Add("streamoptions", createRecordingGroupRequest.StreamOptions);
            }

            return nameValueCollection;
        }
    }
}
