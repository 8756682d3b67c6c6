/*
 * Checks recording-group replies and turns them into results. Each public method first gets the
 * XML root, which rejects a blank reply. It then looks for the success node that belongs to that
 * operation: CreateSuccess, GeneralSuccess or ListSuccess. If that node is missing,
 * GetErrorAndThrow reads the reply's ErrorCode and raises an exception. List replies are mapped
 * element by element through ParseRecordingGroup.
 */
namespace IxtaLin.Recordings.RecordingGroups.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaLin.Common;
    using IxtaLin.Common.Xml;

    internal static class RecordingGroupResponseParser
    {
        public static string ParseCreateResponse(string response)
        {
            var root = GetRoot(response);

            // createSuccess is used below only when the node was found. Otherwise GetErrorAndThrow
            // runs first.
            if (!ResponseParser.TryGetNode(root, RecordingGroupResponseConstants.CreateSuccess, out var createSuccess))
            {
                GetErrorAndThrow(root, response);
            }

            return ResponseParser.GetAttributeValueAsString(createSuccess, RecordingGroupResponseConstants.RecordingGroupId);
        }

        public static void ParseGeneralResponse(string response)
        {
            var root = GetRoot(response);

            if (!ResponseParser.IsNodePresent(root, "GeneralSuccess"))
            {
                GetErrorAndThrow(root, response);
            }
        }

        public static IReadOnlyList<RecordingGroup> ParseListResponse(string response)
        {
            var root = GetRoot(response);

            if (!ResponseParser.IsNodePresent(root, RecordingGroupResponseConstants.ListSuccess))
            {
                GetErrorAndThrow(root, response);
            }

            // ToList runs the mapping right away, so a malformed RecordingGroup element throws
            // here and not later while the caller iterates.
            return ResponseParser.GetElementValues(root, RecordingGroupResponseConstants.RecordingGroup, ParseRecordingGroup).ToList();
        }

        private static XElement GetRoot(string response)
        {
            // A null, empty or whitespace reply is reported before any XML parsing is tried.
            if (string.IsNullOrWhiteSpace(response))
            {
                ExceptionHelper.ThrowProtocolException("Empty response received");
            }

            return ResponseParser.GetDocumentRoot(response);
        }

        private static void GetErrorAndThrow(XElement root, string response)
        {
            // A known code becomes a BranenorException. Its message is built from the errorMessage
            // resource, filled with the enum value and its name. Any code that
            // RecordingGroupResult does not define goes to ExceptionHelper.ThrowProtocolException
            // together with the raw response.
            int errorCode = ResponseParser.GetElementValueAsNumber(root, "ErrorCode");

            if (Enum.IsDefined(typeof(RecordingGroupResult), errorCode))
            {
                var error = (RecordingGroupResult)errorCode;
                throw new BranenorException(
                    string.Format(CultureInfo.InvariantCulture, RecordingGroupResources.errorMessage, error, error.ToString()));
            }

            ExceptionHelper.ThrowProtocolException("Unknown error in response when contacting device: {0}.", response);
        }

        private static RecordingGroup ParseRecordingGroup(XElement element)
        {
            // The id is read directly so that a missing or blank attribute can be caught here,
            // before the group is built.
            var recordingGroupId = element.Attribute(RecordingGroupResponseConstants.RecordingGroupId)?.Value;

            if (string.IsNullOrWhiteSpace(recordingGroupId))
            {
                ExceptionHelper.ThrowProtocolException($"{RecordingGroupResponseConstants.RecordingGroupId} is missing in element: {recordingGroupId}");
            }

            // The arguments must follow the RecordingGroup constructor order: id, diskId,
            // description, niceName, preduration, postduration, retentionTime, streamOptions.
            // Preduration and postduration are both int?, so swapping them would still compile but
            // would exchange the values.
            return new RecordingGroup(
                recordingGroupId,
                ResponseParser.GetAttributeValueAsString(element, RecordingGroupResponseConstants.DiskId),
                ResponseParser.GetAttributeValueAsString(element, RecordingGroupResponseConstants.Description),
                ResponseParser.GetAttributeValueAsString(element, RecordingGroupResponseConstants.NiceName),
                ResponseParser.GetAttributeValueAsInt(element, RecordingGroupResponseConstants.PreDuration),
                ResponseParser.GetAttributeValueAsInt(element, RecordingGroupResponseConstants.PostDuration),
                ResponseParser.GetAttributeValueAsInt(element, RecordingGroupResponseConstants.RetentionTime),
                ResponseParser.GetAttributeValueAsString(element, RecordingGroupResponseConstants.StreamOptions));
        }
    }
}
