/*
 * Immutable value pairing an RTP clock rate and an optional RTP timestamp with a media time and a
 * receiver start time, compared by value.
 */
using System;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal struct RtpTimeMapping : IEquatable<RtpTimeMapping>
    {
        public RtpTimeMapping(int rtpClockRate, uint? rtpTime, DateTime mediaTime, DateTime receiverStartTime)
        {
            RtpClockRate = rtpClockRate;
            MediaTime = mediaTime;
            RtpTime = rtpTime;
            ReceiverStartTime = receiverStartTime;
        }

        public int RtpClockRate {get;}
        public uint? RtpTime {get;}
        public DateTime MediaTime {get;}
        public DateTime ReceiverStartTime {get;}

        public static bool operator ==(RtpTimeMapping left, RtpTimeMapping right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RtpTimeMapping left, RtpTimeMapping right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// ReceiverStartTime is not compared, so two mappings differing only in it are equal. Two
        /// null RtpTime values compare equal.
        /// </summary>
        public bool Equals(RtpTimeMapping other)
        {
            return other.RtpClockRate == RtpClockRate && other.RtpTime == RtpTime && other.MediaTime == MediaTime;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Exact type check, so a boxed value of any other type is never equal.
            if (obj.GetType() != typeof(RtpTimeMapping))
            {
                return false;
            }

            return Equals((RtpTimeMapping)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal values get equal hashes.
            return ((RtpClockRate*397) ^ RtpTime.GetHashCode())*397 ^ MediaTime.GetHashCode();
        }
    }
}
