/*
 * Models a data entry URL box. Unless the self-contained flag is set, its payload is an ASCII
 * location string ending in a NUL byte.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Text;
    using Telvonex.MediaStreaming.Serialization;

    internal class DataEntryUrlBox : FullBox
    {
        internal const uint SelfContainedFlag = 1;

        public DataEntryUrlBox(uint flags, string location)
            : this(new FullBoxFields(version: 0, flags: flags), location)
        {
        }

        private DataEntryUrlBox(FullBoxFields fields, string location)
            : base(fields)
        {
            // Accepts only flags exactly equal to SelfContainedFlag and throws MediaException
            // otherwise. The same check runs on deserialized fields.
            fields.ThrowIfInvalidBoxFlags(SelfContainedFlag);
            this.Location = location;
        }

        /// <summary>
        /// Example: a box that is not self-contained, with location "file", adds 4 characters plus
        /// a NUL, so 5 bytes beyond the full box header.
        /// </summary>
        public override ulong Size => base.Size + (uint)(this.IsSelfContained ? 0 : (this.Location.Length + 1));
        public override BoxType Type => BoxType.DataEntryUrlType;
        public string Location { get; }
        private bool IsSelfContained => this.Flags == SelfContainedFlag;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            if (!this.IsSelfContained)
            {
                var locationBytes = Encoding.ASCII.GetBytes(this.Location);
                target.ThrowIfNotEnoughBytesAvailable((uint)locationBytes.Length);
                target.Write(locationBytes);
                BigEndianSerializer.Serialize((byte)0, target);
            }
        }

        public static DataEntryUrlBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            // Pulls exactly dataSize bytes, the box content after its header. The bytes after
            // version and flags become the location with NUL characters trimmed from both ends, so
            // an empty remainder gives an empty string.
            var dataSpan = dataProvider(dataSize);
            var reader = new ByteSequenceReader(dataSpan.ToByteArraySpan());
            var fields = ReadVersionAndFlags(reader);
            fields.ThrowIfInvalidBoxFlags(SelfContainedFlag);
            fields.ThrowIfInvalidBoxVersion(expectedVersion: 0);
            var bytes = reader.Read(reader.RemainingBytes).ToByteArray();
            string location = Encoding.ASCII.GetString(bytes).Trim('\0');

            return new DataEntryUrlBox(fields, location);
        }
    }
}
