/*
 * Describes a file type box holding a major brand, a minor version and a list of compatible
 * brands. It writes them big-endian after the base box header, with each brand as a 32-bit value.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class FileTypeBox : BaseBox
{
    public FileTypeBox(Brand majorBrand, uint minorVersion, IReadOnlyList<Brand> compatibleBrands)
    {
        Parameter.RequiresNotNull(compatibleBrands);

        MajorBrand = majorBrand;
        MinorVersion = minorVersion;
        CompatibleBrands = compatibleBrands;
    }

    public Brand MajorBrand { get; }
    public uint MinorVersion { get; }
    public IReadOnlyList<Brand> CompatibleBrands { get; }
    /// <summary>
    /// Every field is four bytes, so three compatible brands add 20 bytes to the header: 4 + 4 + 3
    /// × 4.
    /// </summary>
    public override ulong Size => base.Size
                                  + sizeof(uint) // major brand
                                  + sizeof(uint) // minor version
                                  + (uint)(CompatibleBrands.Count * sizeof(uint)); // compatible brands
    public override BoxType Type => BoxType.FileType;

    public override void Serialize(ByteSequenceWriter target)
    {
        // Checking the whole Size first lets a short target fail before any byte of this box is
        // written.
        target.ThrowIfNotEnoughBytesAvailable(Size);
        base.Serialize(target);
        BigEndianSerializer.Serialize((uint)MajorBrand, target);
        BigEndianSerializer.Serialize(MinorVersion, target);
        foreach (var compatibleBrand in CompatibleBrands)
            BigEndianSerializer.Serialize((uint)compatibleBrand, target);
    }
}
