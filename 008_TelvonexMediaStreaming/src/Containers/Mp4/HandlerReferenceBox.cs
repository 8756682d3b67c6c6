/*
 * Models a handler reference box: a full box carrying the handler type and an ASCII name, with
 * zero pre-defined and reserved words. Size, Serialize and Deserialize share one layout: 4
 * pre-defined bytes, the 4-byte handler type, 12 reserved bytes and a NUL-terminated name. Only
 * version 0 with flags 0 is parsed.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Text;
    using Telvonex.MediaStreaming.Serialization;

    internal class HandlerReferenceBox : FullBox
    {
        public HandlerReferenceBox(HandlerType handlerType, string name)
            : this(new FullBoxFields(version: 0, flags: 0), handlerType, name)
        {
        }

        private HandlerReferenceBox(FullBoxFields fields, HandlerType handlerType, string name)
            : base(fields.Version, fields.Flags)
        {
            this.HandlerType = handlerType;
            this.Name = name;
        }

        /// <summary>
        /// Counts one byte per name character, matching the ASCII encoding Serialize uses. With the
        /// name "Video", the content after the full box header is 4 + 4 + 12 + 5 + 1 = 26 bytes.
        /// </summary>
        public override ulong Size => base.Size
            + 4                     // Pre-defined
            + 4                     // Handler type
            + (3 * 4)               // Reserved
            + (uint)this.Name.Length // Name in UTF-8 characters
            + 1;                    // Name's null termination

        public override BoxType Type => BoxType.HandlerReferenceType;
        public HandlerType HandlerType { get; }
        public string Name { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize((uint)0, target);
            BigEndianSerializer.Serialize((uint)this.HandlerType, target);
            for (int reserved = 0; reserved < 3; reserved++)
            {
                BigEndianSerializer.Serialize((uint)0, target);
            }

            var nameBytes = Encoding.ASCII.GetBytes(this.Name);
            target.ThrowIfNotEnoughBytesAvailable((uint)nameBytes.Length);
            target.Write(nameBytes);
            BigEndianSerializer.Serialize((byte)0, target);
        }

        public static HandlerReferenceBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            // Reads exactly contentDataSize bytes, the box content after its header, so the name
            // runs to the end of that span. NULs are trimmed from both ends, which drops the
            // terminator.
            var dataSpan = dataProvider(contentDataSize);
            var reader = new ByteSequenceReader(dataSpan.ToByteArraySpan());
            var fields = ReadVersionAndFlags(reader);
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(expectedVersion: 0);

            reader.Read(4);     // Read pre-defined 4 bytes and ignore them
            HandlerType handlerType = (HandlerType)BigEndianDeserializer.DeserializeUInt32(reader);
            reader.Read(12);    // Skip reserved
            var bytes = reader.Read(reader.RemainingBytes).ToByteArray();
            string name = Encoding.ASCII.GetString(bytes).Trim('\0');
            return new HandlerReferenceBox(fields, handlerType, name);
        }
    }
}
