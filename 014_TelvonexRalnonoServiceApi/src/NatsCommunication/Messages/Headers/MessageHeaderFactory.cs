/*
 * Builds and reads the NATS headers that carry message metadata. The header key names and the Guid
 * format defined here are shared with the validator, which reads values back through TryGetValue.
 * CreateHeader fills all five metadata keys for an outgoing message. CreateReplyHeader always sets
 * the instance id, correlation id, header version and status code, and adds the other keys only
 * when they are given. CreateReplyHeaderForV1 writes just three keys and no header version.
 * ConvertHeadersToText renders a header set as one line of key=value pairs.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using NATS.Client.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers
{
    internal class MessageHeaderFactory : IMessageHeaderFactory
    {
        public static string ApplicationInstanceIdHeaderKey => "applicationInstanceId";
        public static string CorrelationIdHeaderKey => "correlationId";
        public static string MessageVersionHeaderKey => "messageVersion";
        public static string MessageIdHeaderKey => "messageId";
        public static string HeaderVersionHeaderKey => "headerVersion";

        public static string StatusCodeHeaderKey => "statusCode";

        public static string StatusMessageHeaderKey => "statusMessage";

        // Format to get the same string representation from Guid.ToString() in both C# and other client libraries.
        // Example: Guid.ToString("N") gives 3f50c13a09584739ad76942b6d2d6cac.
        // Don't use "D" (as in Guid.ToString("D")) since it gives the format 3f50c13a-0958-4739-ad76-942b6d2d6cac with dashes.
        public static string CorrelationIdGuidFormat => "N";

        public NatsHeaders CreateHeader(string applicationInstanceId, string messageVersion, string messageId,
           string headerVersion, string correlationId)
        {
            return new NatsHeaders
            {
                [ApplicationInstanceIdHeaderKey] = applicationInstanceId,
                [CorrelationIdHeaderKey] = correlationId,
                [MessageVersionHeaderKey] = messageVersion,
                [MessageIdHeaderKey] = messageId,
                [HeaderVersionHeaderKey] = headerVersion
            };
        }

        public NatsHeaders CreateReplyHeader(string applicationInstanceId, string headerVersion, string correlationId, int statusCode, 
            string? statusMessage = null, string? messageId = null, string? messageVersion = null)
        {
            var headers = new NatsHeaders
            {
                [ApplicationInstanceIdHeaderKey] = applicationInstanceId,
                [CorrelationIdHeaderKey] = correlationId,
                [HeaderVersionHeaderKey] = headerVersion,
                [StatusCodeHeaderKey] = statusCode.ToString(CultureInfo.InvariantCulture)
            };

            // Optional values are left out of the headers rather than written as empty strings;
            // for example, a reply given only a statusMessage ends up with five keys.
            if (statusMessage != null)
            {
                headers[StatusMessageHeaderKey] = statusMessage;
            }

            if (messageId != null)
            {
                headers[MessageIdHeaderKey] = messageId;
            }

            if (messageVersion != null)
            {
                headers[MessageVersionHeaderKey] = messageVersion;
            }

            return headers;

        }

        /// <summary>
        /// No headerVersion key is written here, and a receiver whose message type expects V1
        /// accepts a missing headerVersion as V1.
        /// </summary>
        public NatsHeaders CreateReplyHeaderForV1(string applicationInstanceId, string correlationId, string messageVersion)
        {
            return new NatsHeaders
            {
                [ApplicationInstanceIdHeaderKey] = applicationInstanceId,
                [CorrelationIdHeaderKey] = correlationId,
                [MessageVersionHeaderKey] = messageVersion
            };
        }

        /// <summary>
        /// Reports the major number of HeaderVersions.V2 as the highest supported header major
        /// version.
        /// </summary>
        public int GetMaxSupportedMajorHeaderVersion()
        {
            return HeaderVersions.V2.Major;
        }

        public bool TryGetValue(NatsMsg<byte[]> message, string headerKey, out string? value)
        {
            // Setting the value to null first means that every false return leaves it null, and
            // callers depend on this.
            value = null;

            if (message.Headers == null)
            {
                // No headers
                return false;
            }

            var headerValue = (string)message.Headers[headerKey];

            // Values that are empty or only whitespace count as absent, so the caller gets false
            // and null for them.
            if (string.IsNullOrWhiteSpace(headerValue))
            {
                return false;
            }

            value = headerValue;

            return true;
        }

        public string ConvertHeadersToText(NatsHeaders? messageHeader)
        {
            // A null header set produces a placeholder text instead of an empty string, so log
            // lines can tell "no headers" apart from "empty headers".
            if (messageHeader == null) return "missing header";

            StringBuilder headerStringBuilder = new StringBuilder();

            foreach (var headerKey in messageHeader.Keys)
            {
                headerStringBuilder.Append($"{headerKey}={messageHeader[headerKey]}, ");
            }

            // The guard keeps an empty header set as "". Otherwise the last ", " is removed; for
            // example, "a=1, b=2, " becomes "a=1, b=2".
            if (headerStringBuilder.Length >= 2)
            {
                headerStringBuilder.Remove(headerStringBuilder.Length - 2, 2); // remove trailing comma + 1 space
            }

            return headerStringBuilder.ToString();
        }
    }
}
