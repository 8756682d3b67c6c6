/*
 * Holds the CGI paths and query parameter names for recording-group requests. The same strings
 * also appear as literals in RecordingGroupClient and RecordingGroupRequestBuilder, so a change to
 * a value here must be made there too, or the two will disagree. All parameter names are
 * lower-case.
 */
namespace IxtaLin.Recordings.RecordingGroups.Private
{
    internal class RequestXmlConstants
    {
        public const string CreateRecordingGroupCgiPath = "telvonex-cgi/record/recording_group/create.cgi";

        public const string DeleteRecordingGroupCgiPath = "telvonex-cgi/record/recording_group/delete.cgi";

        public const string ListRecordingGroupCgiPath = "telvonex-cgi/record/recording_group/list.cgi";

        public const string UpdateRecordingGroupCgiPath = "telvonex-cgi/record/recording_group/update.cgi";

        public const string DiskIdParameterName = "diskid";

        public const string DescriptionParameterName = "description";

        public const string NiceNameParameterName = "nicename";

        public const string PostdurationParameterName = "postduration";

        public const string PredurationParameterName = "preduration";

        public const string RetentionTimeParameterName = "retentiontime";

        public const string IdParameterName = "recordinggroupid";

        public const string SchemaVersionParameterName = "schemaversion";

        public const string StreamOptionsParameterName = "streamoptions";
    }
}
