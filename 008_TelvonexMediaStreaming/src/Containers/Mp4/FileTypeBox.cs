/*
 * Writes a file type box: the major brand, the minor version and each compatible brand as 32-bit
 * big-endian values after the base header.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    internal class FileTypeBox : BaseBox
    {
        public FileTypeBox(Brand majorBrand, uint minorVersion, IReadOnlyList<Brand> compatibleBrands)
        {
            Parameter.RequiresNotNull(compatibleBrands);

            this.MajorBrand = majorBrand;
            this.MinorVersion = minorVersion;
            this.CompatibleBrands = compatibleBrands;
        }

        public Brand MajorBrand { get; }
        public uint MinorVersion { get; }
        public IReadOnlyList<Brand> CompatibleBrands { get; }

        /// <summary>
        /// With an 8-byte base header and two compatible brands, this is 8 + 4 + 4 + 8 = 24 bytes.
        /// </summary>
        public override ulong Size => base.Size + 4 + 4 + (uint)(this.CompatibleBrands.Count * 4);
        public override BoxType Type => BoxType.FileType;

        public override void Serialize(ByteSequenceWriter target)
        {
            // Checks room for the whole box before the header is written, so a short buffer fails
            // before any byte is written.
            target.ThrowIfNotEnoughBytesAvailable(this.Size);
            base.Serialize(target);

            BigEndianSerializer.Serialize((uint)this.MajorBrand, target);
            BigEndianSerializer.Serialize(this.MinorVersion, target);
            foreach (var brand in this.CompatibleBrands)
            {
                BigEndianSerializer.Serialize((uint)brand, target);
            }
        }
    }
}
