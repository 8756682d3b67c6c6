/*
 * Classifies video frames as key, fast-forward or predictive. CheckForFFrame looks through H.264
 * NAL units for a supplemental enhancement information unit whose payload is user data
 * unregistered carrying the 16 bytes of FFrameUuid. GetFrameType then turns that result and a key
 * frame flag into a FrameType, and the key frame flag takes precedence.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Serialization;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs
{
    internal static class FrameTypeService
    {                
        public static byte UserDataUnregisteredType => 5;
        
        public static byte UnregisteredUserPrivate => 25;
        
        private static readonly byte[] FFrameUuid = new byte[]
            {
                0xAA, 0xAA, 0xAA, 0xAA,
                0xAA, 0xAA, 0xAA, 0xAA,
                0xAA, 0xAA, 0xAA, 0xAA,
                0xAA, 0xAA, 0xAA, 0xFF
            };

        public static bool IsFFrameMarker(DataSpan data)
        {
            // True only for exactly those 16 bytes in the same order.
            return data.SequenceEqual(FFrameUuid);
        }
        
        public static bool CheckForFFrame([NotNull] IReadOnlyList<DataSpan> nalUnits)
        {
            foreach (var nalUnit in nalUnits)
            {
                // Only the type taken from the first byte of each unit is checked, and units of
                // any other type are skipped.
                if (H264NalUnitUtility.GetNalUnitTypeFromNalUnitHeader(nalUnit[0]) != H264NalUnitType.SupplementalEnhancementInformation)
                {
                    continue;
                }
                
                // A non-fatal exception while reading one unit moves the scan to the next unit
                // instead of ending it.
                try
                {
                    // FF Frame is not a standard, peek at SEI user_data_unregistered.
                    // User data UUID

                    byte userDataType = 0;
                    var reader = new ByteSequenceReader(nalUnit.ToByteArray());
                    // Skips the NAL header byte, reads a one-byte payload type and skips a
                    // one-byte payload size, so payload types or sizes coded in more than one byte
                    // are not parsed.
                    reader.Step(1);
                    userDataType = reader.Read();
                    reader.Step(1);

                    // user_data_unregistered = Type 5
                    if (userDataType == UserDataUnregisteredType && IsFFrameMarker(reader.Read(16)))
                    {
                        return true;
                    }
                }

                // Continue if no FF frame marker is found
                catch (Exception ex) when (ex.IsNotFatal()) { }
            }

            return false;
        }
        
        /// <summary>
        /// Example: keyFrame and fFrame both true give KeyFrame, and both false give
        /// PredictiveFrame.
        /// </summary>
        public static FrameType GetFrameType(bool keyFrame, bool fFrame)
        {
            if (keyFrame)
            {
                return FrameType.KeyFrame;
            }

            if (fFrame)
            {
                return FrameType.FastForwardFrame;
            }

            return FrameType.PredictiveFrame;
        }

        public static FrameType GetFrameType(bool keyFrame)
        {
            return keyFrame ? FrameType.KeyFrame : FrameType.PredictiveFrame;
        }
    }
}
