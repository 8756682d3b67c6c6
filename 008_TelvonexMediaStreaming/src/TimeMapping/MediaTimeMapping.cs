/*
 * Immutable record of one time correspondence: a media timestamp, the local time it was received,
 * and optionally the sender's wall-clock time for it. The wallclock mappers turn its derived
 * offsets into time adjustments. The receiver offset is ReceiveTime − MediaTime, and the sender
 * offset is SenderTime − MediaTime.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.TimeMapping;

public class MediaTimeMapping
{
    public MediaTimeMapping(DateTime mediaTime, DateTime receiveTime, DateTime? senderTime = default)
    {
        MediaTime = mediaTime;
        ReceiveTime = receiveTime;
        SenderTime = senderTime;
    }

    public DateTime MediaTime { get; }

    public DateTime ReceiveTime { get; }

    public DateTime? SenderTime { get; }

    public bool HasSenderTime => SenderTime.HasValue;

    public TimeSpan MediaToReceiverOffset => ReceiveTime - MediaTime;

    public TimeSpan MediaToSenderOffset
    {
        get
        {
            // Callers must check HasSenderTime first; the assertion enforces it.
            Asserter.Requires(HasSenderTime);
            return SenderTime!.Value - MediaTime;
        }
    }

    /// <summary>
    /// Absolute gap between the receiver and sender clocks, which is zero when there is no sender
    /// time. For example, receive 10:00:02 and sender 10:00:00.5 give 1.5 s.
    /// </summary>
    public TimeSpan WallclockDifference => (ReceiveTime - (SenderTime ?? ReceiveTime)).Duration();

    public override bool Equals(object? obj)
    {
        if (obj is not MediaTimeMapping other)
        {
            return false;
        }

        return other.MediaTime == MediaTime
               && other.ReceiveTime == ReceiveTime
               && other.SenderTime == SenderTime;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(MediaTime, ReceiveTime, SenderTime);
    }

    public override string ToString()
    {
        var invariantFormatProvider = CultureInfo.InvariantCulture;

        var format = "{0} Media: {1:HH:mm:ss.fffffff}, Receiver: {2:HH:mm:ss.fffffff}, Sender: {3:HH:mm:ss.fffffff}";
        // A missing sender time is printed as DateTime.MinValue, so it shows as 00:00:00.0000000.
        var arguments = new object[]
        {
            nameof(MediaTimeMapping), MediaTime, ReceiveTime, SenderTime ?? DateTime.MinValue
        };

        return string.Format(invariantFormatProvider, format, arguments);
    }
}
