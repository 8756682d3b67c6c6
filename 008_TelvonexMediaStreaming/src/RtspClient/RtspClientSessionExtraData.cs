/*
 * Immutable per-session options: whether only video is wanted, the play range, an NPT start time,
 * the names of parameters to fetch, and callbacks for received parameter values and time mapping
 * updates. The constructor copies the names into an array, so a null or later-changed source
 * sequence cannot affect what is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;
using Telvonex.MediaStreaming.TimeMapping;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspClientSessionExtraData
    {
        public RtspClientSessionExtraData(
            bool isOnlyVideoRequested = false,
            string playRange = null,
            DateTime? nptStartTime = default,
            IEnumerable<string> parameterNamesToGet = null,
            StreamParameterReceivedAction streamParameterReceived = null,
            MediaTimeMappingUpdated mediaTimeMappingUpdated = null)
        {
            // A non-empty name list needs a callback to receive the values; with a null or empty
            // list the callback may be null.
            if (parameterNamesToGet != null && parameterNamesToGet.Any())
            {
                Parameter.Requires(streamParameterReceived != null,
                    $"{nameof(streamParameterReceived)} must not be null when there are parameter names to get.");
            }
            IsOnlyVideoRequested = isOnlyVideoRequested;
            PlayRange = playRange;
            NptStartTime = nptStartTime;
            // Null becomes an empty array, so consumers can enumerate without a null check.
            ParameterNamesToGet = parameterNamesToGet == null ? Array.Empty<string>() : parameterNamesToGet.ToArray();
            StreamParameterReceived = streamParameterReceived;
            MediaTimeMappingUpdated = mediaTimeMappingUpdated;
        }

        public bool IsOnlyVideoRequested { get; private set; }

        public string PlayRange { get; private set; }

        public DateTime? NptStartTime { get; private set; }

        public IEnumerable<string> ParameterNamesToGet { get; private set; }

        public StreamParameterReceivedAction StreamParameterReceived { get; private set; }

        public MediaTimeMappingUpdated MediaTimeMappingUpdated { get; private set; }
    }
}
