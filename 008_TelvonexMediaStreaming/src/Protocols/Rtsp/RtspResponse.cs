/*
 * Represents an RTSP response: a status code and reason phrase that stay fixed after construction,
 * layered on the RtspMessage base. Each constructor passes either a sequence number or a header
 * collection and body to the base. The named header properties keep no fields of their own; they
 * read and write through the base's Headers, so their values live in the headers.
 */
using System;
using System.Globalization;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    internal class RtspResponse : RtspMessage
    {
        /// <summary>
        /// Set only in the constructors, with no check on range or null.
        /// </summary>
        private readonly int statusCode;
        private readonly string reasonPhrase;

        public RtspResponse(int statusCode, string reasonPhrase, int sequenceNumber)
            : base(sequenceNumber)
        {
            this.statusCode = statusCode;
            this.reasonPhrase = reasonPhrase;
        }

        /// <summary>
        /// Used when the headers and body already exist; the header properties below then read
        /// straight from the supplied collection.
        /// </summary>
        public RtspResponse(int statusCode, string reasonPhrase, RtspHeaders headers, string body)
            : base(headers, body)
        {
            this.statusCode = statusCode;
            this.reasonPhrase = reasonPhrase;
        }

        public int StatusCode
        {
            get { return this.statusCode; }
        }

        public string ReasonPhrase
        {
            get { return this.reasonPhrase; }
        }

        public string ContentType
        {
            // What an absent header yields is whatever Headers.GetValue returns for it.
            get { return Headers.GetValue("Content-Type"); }
            set { Headers.SetValue("Content-Type", value); }
        }

        public String ContentBase
        {
            get { return Headers.GetValue("Content-Base"); }
            set { Headers.SetValue("Content-Base", value); }
        }

        public String ContentLocation
        {
            get { return Headers.GetValue("Content-Location"); }
            set { Headers.SetValue("Content-Location", value); }
        }

        public String Session
        {
            get { return Headers.GetValue("Session"); }
            set { Headers.SetValue("Session", value); }
        }

        public String Transport
        {
            get { return Headers.GetValue("Transport"); }
            set { Headers.SetValue("Transport", value); }
        }

        public String RtpInfo
        {
            get { return Headers.GetValue("RTP-Info"); }
            set { Headers.SetValue("RTP-Info", value); }
        }

        public String Range
        {
            get { return Headers.GetValue("Range"); }
            set { Headers.SetValue("Range", value); }
        }

        public String WwwAuthenticate
        {
            get { return Headers.GetValue("WWW-Authenticate"); }
            set { Headers.SetValue("WWW-Authenticate", value); }
        }

        public override string ToString()
        {
            // For a message with sequence number 3 and status 200, this gives "RtspResponse CSeq:
            // 3, Status-code: 200". The invariant culture keeps the number format the same
            // whatever the locale.
            return String.Format(CultureInfo.InvariantCulture, "RtspResponse CSeq: {0}, Status-code: {1}", SequenceNumber, StatusCode);
        }
    }
}
