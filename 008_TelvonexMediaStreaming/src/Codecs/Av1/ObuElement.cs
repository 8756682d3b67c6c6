/*
 * Wraps one OBU as a parsed header plus a payload span. Deserialize reads the first byte as the
 * header, and Serialize rebuilds the wire bytes as the header byte, an optional LEB128 payload
 * length, then the payload.
 */
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.Serialization;
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs.Av1
{
    class ObuElement
    {
        public ObuElement(ObuHeader obuHeader, DataSpan payload)
        {
            ObuHeader = obuHeader;
            Payload = payload;
        }

        public ObuHeader ObuHeader { get; }
        public DataSpan Payload { get; }

        public static ObuElement Deserialize(DataSpan data)
        {
            var reader = new BitSequenceReader(data.ToByteArray());
            var obuHeader = ObuHeader.Deserialize(reader.ReadByte(8));
            // The payload is every byte after the header byte; no size field is read here, even
            // when HasSizeField is set.
            var payload = data.Slice(1, data.Length - 1);

            return new ObuElement(obuHeader, payload);
        }

        public DataSpan Serialize()
        {
            var serializedItems = new List<DataSpan>{ObuHeader.Serialize()};

            if (ObuHeader.HasSizeField)
            {
                serializedItems.Add(SerializeLength());
            }

            serializedItems.Add(Payload);

            return new DataSpan(serializedItems);
        }

        private DataSpan SerializeLength()
        {
            var data = new byte[8];
            var writer = new ByteSequenceWriter(data);
            writer.WriteLeb128((uint)Payload.Length);

            // Only the bytes LEB128 actually used are returned; for example, a payload length of
            // 300 encodes as 0xAC 0x02.
            var writtenBytes = 8 - writer.RemainingBytes;

            return new DataSpan(data, 0, (uint)writtenBytes);
        }

    }
}
