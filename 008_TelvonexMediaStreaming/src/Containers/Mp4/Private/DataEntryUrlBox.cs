/*
 * Represents a data-entry URL box whose content is an ASCII location string followed by one zero
 * byte. That content is left out entirely when the flags equal the self-contained flag. Size and
 * Serialize both branch on IsSelfContained, which keeps the counted bytes and the written bytes in
 * step. Deserialize reads everything left in the body as the string and strips zero bytes from
 * both ends.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;
using System.Text;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Container for URI inclusive of String.Empty (self-contained box mode) input.
/// </summary>
internal class DataEntryUrlBox : FullBox
{
    /// <summary>
    /// This value is passed to ThrowIfInvalidBoxFlags by both the constructor and Deserialize. It
    /// is also the only flags value that suppresses the location.
    /// </summary>
    internal const uint SelfContainedFlag = 0x01;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataEntryUrlBox"/> class.
    /// </summary>
    public DataEntryUrlBox(uint flags, string location)
        : this(new FullBoxFields(0, flags), location)
    {
    }

    private DataEntryUrlBox(FullBoxFields fields, string location)
        : base(fields)
    {
        // The flags are checked here as well as in Deserialize, so boxes built in code face the
        // same rule.
        fields.ThrowIfInvalidBoxFlags(SelfContainedFlag);
        Location = location;
    }

    /// <inheritdoc/>
    public override ulong Size => base.Size + (uint)(this.IsSelfContained ? 0 : Location.Length + 1);

    /// <inheritdoc/>
    public override BoxType Type => BoxType.DataEntryUrlType;

    /// <summary>
    /// Gets the Uri path, or string.Empty in self-contained mode.
    /// </summary>
    public string Location { get; }

    /// <summary>
    /// This is an exact comparison of the flags word, not a single bit test.
    /// </summary>
    private bool IsSelfContained => Flags == SelfContainedFlag;

    /// <inheritdoc/>
    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);

        // With flags 0 the location and a terminator follow the header; for example "a.mp4" adds 5
        // + 1 = 6 bytes, as Size counts. With the self-contained flag nothing follows the header.
        if (!IsSelfContained)
        {
            var bytes = Encoding.ASCII.GetBytes(Location);
            // Room is checked only for the string bytes. The terminating zero byte is written
            // separately afterwards.
            target.ThrowIfNotEnoughBytesAvailable((uint)bytes.Length);
            target.Write(bytes);
            BigEndianSerializer.Serialize((byte)0, target);
        }
    }

    public static DataEntryUrlBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
    {
        DataSpan data = dataProvider(dataSize);
        var byteSequenceReader = new ByteSequenceReader(data.ToByteArraySpan());
        FullBoxFields fields = FullBox.ReadVersionAndFlags(byteSequenceReader);

        fields.ThrowIfInvalidBoxFlags(DataEntryUrlBox.SelfContainedFlag);
        fields.ThrowIfInvalidBoxVersion(0);

        // The whole remaining body is taken as the URL, so the body length must come from the box
        // size and not from a search for the terminator.
        byte[] urlBytes = byteSequenceReader.Read(byteSequenceReader.RemainingBytes).ToByteArray();
        // Trim removes zero bytes at both ends, dropping the terminator. A self-contained box with
        // an empty body yields an empty string.
        string url = Encoding.ASCII.GetString(urlBytes).Trim('\0');

        return new DataEntryUrlBox(fields, url);
    }
}
