/*
 * Handles two kinds of storage-limit reply. A general result code is either mapped to Success or
 * raised as an exception. A limit listing is checked for a GetStorageLimitsResponse node, and its
 * StorageLimit elements are read into StorageLimit values using the local attribute helpers. A
 * limit's disk id, size and used space must all be present, and the two numbers must parse as
 * long.
 */
namespace IxtaLin.Recordings.Storage.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Telvonex.Core.Contracts;
    using IxtaLin.Common.Xml;
    using IxtaLin.Nvr;

    /// <summary>
    /// Turns storage-limit XML replies into NvrResponse values, or raises BranenorException or
    /// BranenorProtocolException when the reply reports a failure.
    /// </summary>
    internal static class RecordingStorageResponseParser
    {
        public static NvrResponse<RecordingStorageResult> ParseGeneralRecordingStorageResponse(string response)
        {
            int controlResult = ResponseParser.ParseGeneralResponse(response);

            // Only code 0 counts as success. The six listed codes give a message with the number
            // and the cast enum value. The cast prints the member name when RecordingStorageResult
            // defines that value and the number otherwise. Any other code gives a message that
            // carries the whole raw response.
            switch (controlResult)
            {
                case 0:
                    return new NvrResponse<RecordingStorageResult>(RecordingStorageResult.Success);

                case 10:
                case 20:
                case 40:
                case 110:
                case 120:
                case 130:
                    throw new BranenorException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "NVR returned error code {0} {1}",
                            controlResult,
                            (RecordingStorageResult)controlResult));

                default:
                    throw new BranenorException(
                        string.Format(CultureInfo.InvariantCulture, "Unknown error in response when contacting NVR: {0}", response));
            }
        }

        public static NvrResponse<RecordingStorageResult, IEnumerable<StorageLimit>> ParseGetRecordingStorageLimitResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var root = ResponseParser.GetDocumentRoot(response);
            // When the listing node is missing, whatever error text TryParseErrorResponse finds is
            // added to the exception message.
            if (!ResponseParser.IsNodePresent(root, "GetStorageLimitsResponse"))
            {
                var error = ResponseParser.TryParseErrorResponse(root);

                throw new BranenorException("Failed to list storage limits for volumes: " + error);
            }

            // Each StorageLimit element is read as diskid (a trimmed string) plus size and
            // usedspace (longs). A missing attribute in any element throws
            // BranenorProtocolException.
            var storageLimit = ResponseParser.GetElementValues(
                ResponseParser.GetDocumentRoot(response),
                "StorageLimit",
                element =>
                    new StorageLimit(
                        GetAttributeValueAsString(element, "diskid"),
                        GetAttributeValueAsNumber(element, "size"),
                        GetAttributeValueAsNumber(element, "usedspace")));

            return new NvrResponse<RecordingStorageResult, IEnumerable<StorageLimit>>(RecordingStorageResult.Success, storageLimit);
        }

        private static string GetAttributeValueAsString(XElement xmlElement, string attributeName)
        {
            Parameter.RequiresNotNull(xmlElement);

            // Matching by a string name finds only an attribute that has no XML namespace. The
            // first match wins.
            var result = xmlElement.Attributes().FirstOrDefault(a => a.Name == attributeName);

            if (result == null)
            {
                var errorMessage = ResponseParser.TryParseErrorResponse(xmlElement);

                throw new BranenorProtocolException(
                    string.Format(CultureInfo.InvariantCulture, "The attibute: '{0}' was not found in the response. Error: {1}", attributeName, errorMessage));
            }

            // The value is trimmed, so diskid=" SD_DISK " is returned as "SD_DISK".
            return result.Value.Trim();
        }

        private static long GetAttributeValueAsNumber(XElement xmlElement, string attributeName)
        {
            // For example, size=" 1024 " is trimmed to "1024" and parsed as 1024. Text that is not
            // a number throws FormatException, and a value beyond the range of long throws
            // OverflowException.
            return long.Parse(GetAttributeValueAsString(xmlElement, attributeName), CultureInfo.InvariantCulture);
        }
    }
}
