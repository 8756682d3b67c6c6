/*
 * Parses raw RTP datagrams into RtpPacket objects and passes them to one output filter. Write
 * reads the fixed 12-byte header and any extension header, then strips padding. It rejects packets
 * whose version, CSRC count or payload type is unsupported, and checks the sequence number against
 * the previous one. It then raises ReceivedRtpPacket and writes the packet to Output. Output must
 * be set, once, before Start; Start resets sequence tracking and starts the output, and Stop stops
 * it.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
   internal class RtpPacketParser : IByteWriteFilter
   {
      private readonly ILog log = Log.Create();

      /// <summary>
      /// Size of the fixed RTP header without any CSRC entries.
      /// </summary>
      private const int HeaderLength = 12;

      /// <summary>
      /// Largest forward jump in sequence numbers that only logs a warning; any larger jump throws.
      /// </summary>
      private readonly int maxSequenceNumberGap;
      private readonly RtspTransportConfiguration rtspTransportConfiguration;
      private readonly ITimeSource timeSource;

      private IWriteFilter<RtpPacket> output;
      private ushort previousSequenceNumber;
      /// <summary>
      /// False until the first packet after Start, meaning there is no earlier sequence number to
      /// compare against yet.
      /// </summary>
      private bool packetReceived;
      private readonly byte expectedPayloadTypeNumber;

      public RtpPacketParser(byte expectedPayloadTypeNumber, int maxSequenceNumberGap,
         RtspTransportConfiguration rtspTransportConfiguration, ITimeSource timeSource)
      {
         this.expectedPayloadTypeNumber = expectedPayloadTypeNumber;
         this.maxSequenceNumberGap = maxSequenceNumberGap;
         this.rtspTransportConfiguration = rtspTransportConfiguration;
         this.timeSource = timeSource;
      }

      public event EventHandler<RtpPacketEventArgs>? ReceivedRtpPacket;

      public IWriteFilter<RtpPacket> Output
      {
         get => output;
         set
         {
            // A second assignment throws even if it passes the same filter, so a parser cannot be
            // rewired.
            if (output != null)
            {
               throw new InvalidOperationException("Output filter already set.");
            }

            output = value;
         }
      }

      public byte ExpectedPayloadTypeNumber => expectedPayloadTypeNumber;

      public void Start()
      {
         if (Output == null)
         {
            throw new InvalidOperationException("Missing output filter.");
         }

         log.Debug("Start");
         // Resetting here makes the first packet after a restart a new baseline instead of
         // comparing it with the last number seen before the restart.
         packetReceived = false;
         previousSequenceNumber = 0;
         Output.Start();
      }

      public void Stop()
      {
         log.Debug("Stop");
         Output.Stop();
      }

      public void Write(byte[] data)
      {
         Parameter.RequiresNotNull(data);

         Write(data, data.Length);
      }

      public void Write(byte[] data, int dataSize)
      {
         Parameter.RequiresNotNull(data);
         Parameter.Requires(dataSize >= 0);
         Parameter.Requires(dataSize <= data.Length);

         if (dataSize < HeaderLength)
         {
            throw new MediaExceptions.RtpMediaException($"DataSize should be at least {HeaderLength} bytes but was {dataSize}.");
         }

         // The order matters: a packet that fails validation or the sequence check throws before
         // the event is raised or the output sees it.
         var rtpPacket = CreateRtpPacket(data, dataSize);

         log.Trace("Parsed {0}", rtpPacket);

         ThrowIfUnsupportedHeaderFields(rtpPacket);

         CheckSequenceNumber(rtpPacket);

         OnReceivedRtpPacket(new RtpPacketEventArgs(rtpPacket));

         Output.Write(rtpPacket);
      }

      public FilterInfo GetFilterInfo()
      {
         var filterInfo = new FilterInfo("RtpPacketParser", GetHashCode(), new Dictionary<string, string>
         {
            {
               "expectedPayloadTypeNumber", $"{expectedPayloadTypeNumber}"
            },
            {
               "maxSequenceNumberGap", $"{maxSequenceNumberGap}"
            }
         }, Output.GetFilterInfo());
         return filterInfo;
      }

      protected virtual void OnReceivedRtpPacket(RtpPacketEventArgs e)
      {
         ReceivedRtpPacket?.Invoke(this, e);
      }

      private RtpPacket CreateRtpPacket(byte[] data, int dataSize)
      {
         // Arrival time is taken before any parsing, so it reflects when Write was called.
         DateTime arrivalTimestamp = timeSource.GetUtcTime();

         if (dataSize < HeaderLength)
         {
            throw new MediaExceptions.RtpMediaException($"Not enough RTP header data. Expected {HeaderLength} bytes. Found {dataSize}.");
         }

         // Fields follow the RTP fixed header. Byte 0 holds version, padding, extension and CSRC
         // count, and byte 1 holds the marker and 7-bit payload type. The big-endian sequence
         // number, timestamp and SSRC follow at offsets 2, 4 and 8.
         var version = BitManipulator.GetBits(data[0], 0, 2);
         var padding = BitManipulator.GetBitField(data[0], 2);
         var hasExtension = BitManipulator.GetBitField(data[0], 3);
         var csrcCount = BitManipulator.GetBits(data[0], 4, 4);
         var marker = BitManipulator.GetBitField(data[1], 0);
         var payloadType = BitManipulator.GetBits(data[1], 1, 7);
         var sequenceNumber = BitManipulator.BigEndianToUInt16(data, 2);
         var timestamp = BitManipulator.BigEndianToUInt32(data, 4);
         var synchronizationSourceIdentifier = BitManipulator.BigEndianToUInt32(data, 8);

         // No CSRC list is skipped here. Packets with a nonzero CSRC count are rejected afterwards
         // by ThrowIfUnsupportedHeaderFields, before they reach the output.
         uint position = HeaderLength;

         Packetization.RtpExtensionHeader extensionHeader = null;
         if (hasExtension)
         {
            extensionHeader = Packetization.RtpExtensionHeader.Parse(data, position);
            position += extensionHeader.GetTotalHeaderLength();
         }

         int paddingSize = 0;
         if (padding)
         {
            // The last byte of the packet gives the number of padding bytes to drop from the end.
            paddingSize = Convert.ToInt32(data[dataSize - 1]);
         }

         // Example: dataSize 100, header plus extension ending at 28 and padding 4 give 32 ≤ 100,
         // so the payload is 68 bytes starting at offset 28. Padding larger than the remaining
         // data throws here instead of producing a negative length.
         long dataPosition = position + paddingSize;
         if (dataPosition > dataSize)
         {
            throw new MediaExceptions.RtpMediaException($"Invalid RTP data size. Current position: {dataPosition}/{dataSize}.");
         }

         var payloadData = new ByteArraySpan(data, position,
            (uint)(dataSize - (long)position - paddingSize));

         return new RtpPacket(version, padding, hasExtension, csrcCount, marker, payloadType, sequenceNumber, timestamp,
            synchronizationSourceIdentifier, arrivalTimestamp, extensionHeader, payloadData);
      }

      private void ThrowIfUnsupportedHeaderFields(RtpPacket rtpPacket)
      {
         if (rtpPacket.Version != 2)
         {
            throw new MediaExceptions.RtpMediaException($"Expected RTP version: {(byte)2}. Found: {rtpPacket.Version}");
         }

         if (rtpPacket.CsrcCount != 0)
         {
            throw new MediaExceptions.RtpMediaException($"Expected RTP CSRC count: {(byte)0}. Found: {rtpPacket.CsrcCount}");
         }

         if (expectedPayloadTypeNumber != rtpPacket.PayloadType)
         {
            throw new MediaExceptions.RtpMediaException(
               $"Expected RTP payload type: {expectedPayloadTypeNumber}. Found: {rtpPacket.PayloadType}");
         }
      }

      private void CheckSequenceNumber(RtpPacket rtpPacket)
      {
         if (packetReceived == false)
         {
            // The first packet after Start only records its number as the baseline.
            packetReceived = true;
            previousSequenceNumber = rtpPacket.SequenceNumber;
         }
         else
         {
            CheckSequenceNumber(rtpPacket.SequenceNumber);
         }
      }

      private void CheckSequenceNumber(ushort sequenceNumber)
      {
         // Adding 65536 when the number went down handles 16-bit wraparound: previous 65535 and
         // current 0 give 1. A repeated number gives 0, while an older, reordered number gives a
         // large value, e.g. previous 10 and current 5 give 65531.
         var difference = (sequenceNumber < previousSequenceNumber ? sequenceNumber + 65536 : sequenceNumber) - previousSequenceNumber;
         // A difference of 0 or 1 passes silently. A difference from 2 up to maxSequenceNumberGap
         // means lost packets and only logs a warning.
         if (difference > 1)
         {
            var message = $"Current sequence number {sequenceNumber}, " +
                          $"last: {previousSequenceNumber}, payload: {expectedPayloadTypeNumber}";
            if (difference > maxSequenceNumberGap)
            {
               // Throwing here leaves previousSequenceNumber unchanged.
               throw new MediaExceptions.RtpMediaException("Incorrect RTP sequence number received. " + message);
            }

            log.Warn($"Lost RTP packets for {rtspTransportConfiguration.TransportUrl}: {message}");
         }

         // Updated after every packet that passes, including repeats, so each gap is measured from
         // the packet just before it.
         previousSequenceNumber = sequenceNumber;
      }
   }
}
