/*
 * Reads and writes a handler reference box carrying a handler type and an ASCII name. Serialize
 * emits the full-box header, a zero pre-defined word, the handler type, three zero reserved words,
 * and the name followed by one terminating zero byte. Deserialize reads the same layout and
 * accepts only version 0 with flags 0. Size counts one byte per name character because the name is
 * written as ASCII.
 */
using System.Text;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class HandlerReferenceBox : FullBox
{
    public HandlerReferenceBox(HandlerType handlerType, string name)
        : this(new FullBoxFields(0, 0), handlerType, name)
    {
    }

    private HandlerReferenceBox(FullBoxFields fields, HandlerType handlerType, string name)
        : base(fields.Version, fields.Flags)
    {
        HandlerType = handlerType;
        Name = name;
    }

    /// <summary>
    /// For a four-character name, the content after the full-box header is 4 + 4 + 12 + 4 + 1 = 25
    /// bytes.
    /// </summary>
    public override ulong Size => base.Size + sizeof(uint) // pre-defined
                                  + sizeof(uint) // handler_type
                                  + (3 * sizeof(uint)) // reserved
                                  + (uint)Name.Length
                                  + 1; // add null-termination
                                  

    public override BoxType Type => BoxType.HandlerReferenceType;
    public HandlerType HandlerType { get; }
    public string Name { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        BigEndianSerializer.Serialize(0U, target); // pre-defined
        BigEndianSerializer.Serialize((uint)HandlerType, target);

        for (var i = 0; i < 3; ++i)
            BigEndianSerializer.Serialize(0U, target); // reserved

        var nameBuffer = Encoding.ASCII.GetBytes(Name);
        target.ThrowIfNotEnoughBytesAvailable((uint)nameBuffer.Length);
        target.Write(nameBuffer);

        // Add null-termination
        BigEndianSerializer.Serialize((byte)0, target);
    }

    public static HandlerReferenceBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
    {
        var dataSpan = dataProvider(contentDataSize);
        var arraySpan = dataSpan.ToByteArraySpan();
        var reader = new ByteSequenceReader(arraySpan);
        var fields = ReadVersionAndFlags(reader);

        fields.ThrowIfInvalidBoxFlags(0);
        fields.ThrowIfInvalidBoxVersion(0);
        _ = reader.Read(sizeof(uint));
        var handlerType = (HandlerType)BigEndianDeserializer.DeserializeUInt32(reader);
        _ = reader.Read(3 * sizeof(uint)); // skip 'reserved' bytes
        // The name takes every remaining byte. Trimming removes the terminator along with any
        // other zero bytes at either end, so a name stored without a terminator also reads back
        // correctly.
        var nameBuffer = reader.Read(reader.RemainingBytes).ToByteArray();
        var name = Encoding.ASCII.GetString(nameBuffer).Trim('\0');
        return new HandlerReferenceBox(fields, handlerType, name);
    }
}
