/*
 * Converts raw NVR replies to the PoE requests into port statuses, a port mode, or a verified set.
 * Each method rejects null and empty text, reads the XML root and looks for the request's success
 * element. When that element is missing, the NVR's error text is wrapped in a BranenorException.
 * The two read methods also log it as a warning, but the set check does not.
 */
namespace IxtaLin.Nvr.Poe.Private
{
    using System;
    using System.Collections.Generic;
    using IxtaLin.Common.Xml;
    using static Telvonex.Core.Contracts.Parameter;
    using static Telvonex.Core.Logging.Log;

    internal class PoeResponseParser : IPoeResponseParser
    {
        public IEnumerable<PortStatus> ParseGetPoePortStatusResponse(string response)
        {
            RequiresNotNull(response);
            if (string.IsNullOrEmpty(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var xmlResponse = ResponseParser.GetDocumentRoot(response);

            if (!ResponseParser.IsNodePresent(xmlResponse, PoeConstants.GetPortStatusesSuccessElement))
            {
                var error = $"Error retrieving PoE port status. Error: {ResponseParser.TryParseErrorResponse(xmlResponse)}";
                Warn(error);
                throw new BranenorException(error);
            }

            // Each PortStatus element is mapped through the lambda into one PortStatus: port and
            // status code are read as numbers, description and extra as strings, and the power
            // limit as a double.
            return ResponseParser.GetElementValues(
                xmlResponse,
                PoeConstants.GetPortStatusElement,
                element =>
                {
                    var portNumber = ResponseParser.GetElementValueAsNumber(element, PoeConstants.PortElement);
                    var statusCode =
                        ResponseParser.GetElementValueAsNumber(
                            element,
                            PoeConstants.StatusCodeElement);
                    var description =
                        ResponseParser.GetElementValueAsString(element, PoeConstants.DescriptionElement);
                    var extra = ResponseParser.GetElementValueAsString(element, PoeConstants.ExtraInfoElement);
                    var classPowerLimit =
                        ResponseParser.GetElementValueAsDouble(element, PoeConstants.ClassPowerLimitElement);

                    // The numeric code passes through ConvertToStatusCode, so a value the enum
                    // does not declare becomes Unknown instead of an unnamed enum value.
                    return new PortStatus(
                        portNumber,
                        ConvertToStatusCode(statusCode),
                        description,
                        extra,
                        classPowerLimit);
                });
        }

        public bool ParseGetPortModeResponse(string response)
        {
            // Assert
            RequiresNotNull(response);
            if (string.IsNullOrEmpty(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var root = ResponseParser.GetDocumentRoot(response);

            if (!ResponseParser.IsNodePresent(root, PoeConstants.GetPortModeSuccessElement))
            {
                var error = $"Error retrieving port mode. Error: {ResponseParser.TryParseErrorResponse(root)}";
                Warn(error);
                throw new BranenorException(error);
            }

            // The mode comes from the Enabled element read as a boolean; only a reply that passed
            // the success check reaches this line.
            return ResponseParser.GetElementValueAsBool(root, PoeConstants.EnabledElement);
        }

        public void VerifySetPortModeResponse(string response)
        {
            // Assert
            RequiresNotNull(response);
            if (string.IsNullOrEmpty(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var root = ResponseParser.GetDocumentRoot(response);

            // The set reply is judged by the shared GeneralSuccess marker rather than by a
            // request-specific element like the read replies.
            if (ResponseParser.IsNodePresent(root, "GeneralSuccess"))
            {
                return;
            }

            var errorMessage = ResponseParser.TryParseErrorResponse(root);
            throw new BranenorException("Failed to set port mode: " + errorMessage);
        }

        private static PortStatusCode ConvertToStatusCode(int portStatus)
        {
            // Enum.IsDefined checks the raw number against the enum's declared values; for
            // example, if no member has the value 99, then 99 maps to Unknown rather than being
            // cast.
            if (!Enum.IsDefined(typeof(PortStatusCode), portStatus))
            {
                return PortStatusCode.Unknown;
            }

            return (PortStatusCode)portStatus;
        }
    }
}
