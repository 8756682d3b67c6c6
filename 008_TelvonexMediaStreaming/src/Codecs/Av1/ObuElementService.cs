/*
 * Splits a buffer of back-to-back OBUs into ObuElement values, and passes sequence header, frame
 * header, frame and configuration work on to methods of those OBU types.
 */
using System.Collections.Generic;
using System.IO;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.Av1
{
    class ObuElementService : IObuElementService
    {
        public IReadOnlyList<ObuElement> GetObuElements(DataSpan data)
        {
            var obuElements = new List<ObuElement>();
            var reader = new ByteSequenceReader(data.ToByteArray());
            // Each pass reads a header byte and a LEB128 length, both unconditionally, then takes
            // that many payload bytes; empty input gives an empty list.
            while (reader.RemainingBytes > 0)
            {
                var obuHeader = ObuHeader.Deserialize(reader.Read());
                var obuElementLength = reader.ReadLeb128();
                // Stops with InvalidDataException when the declared length is longer than the
                // bytes left, so the slice below stays inside data; both sides are widened to
                // ulong before comparing.
                if ((ulong)obuElementLength > (ulong)reader.RemainingBytes)
                {
                    throw new InvalidDataException("OBU length exceeds the remaining data.");
                }
                // The payload comes from the original data span at the reader's current offset,
                // and the reader then skips past it so the next header starts right after.
                var payload = data.Slice(reader.Position, obuElementLength);
                reader.Step(obuElementLength);
                obuElements.Add(new ObuElement(obuHeader, payload));
            }
            return obuElements;
        }

        public SequenceHeader DeserializeSequenceHeader(BitSequenceReader reader)
        {
            return SequenceHeader.Deserialize(reader);
        }

        public FrameHeader DeserializeFrameHeader(BitSequenceReader reader, SequenceHeader sequenceHeader)
        {
            return FrameHeader.Deserialize(reader, sequenceHeader);
        }

        public Frame DeserializeFrame(BitSequenceReader reader, SequenceHeader sequenceHeader)
        {
            return Frame.Deserialize(reader, sequenceHeader);
        }

        public Av1ConfigurationData SerializeAv1ConfigurationData(SequenceHeader sequenceHeader)
        {
            return sequenceHeader.SerializeCodecPrivate();
        }

        public DataSpan SerializeObuElement(ObuElement obuElement)
        {
            return obuElement.Serialize();
        }
    }
}
