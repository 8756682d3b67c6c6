/*
 * Byte widths of the primitive types as read-only static values; the serializers and deserializers
 * pass them to ThrowIfNotEnoughBytesAvailable so the room checked matches the number of bytes each
 * method then writes or reads.
 */
using System;

namespace Telvonex.MediaStreaming.Serialization.Private
{
    internal class TypeByteSizes
    {
        public static UInt32 ByteSize { get; } = 1;
        public static UInt32 SByteSize { get; } = 1;
        public static UInt32 Int16Size { get; } = 2;
        public static UInt32 UInt16Size { get; } = 2;
        public static UInt32 Int32Size { get; } = 4;
        public static UInt32 UInt32Size { get; } = 4;
        public static UInt32 Int64Size { get; } = 8;
        public static UInt32 UInt64Size { get; } = 8;
        public static UInt32 SingleSize { get; } = 4;
        public static UInt32 DoubleSize { get; } = 8;
    }
}
