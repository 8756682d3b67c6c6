/*
 * Gives the byte width of each primitive as uint, matching the uint counts the reader's and
 * writer's capacity checks take before each serializer reads or writes.
 */
namespace Telvonex.MediaStreaming.Serialization
{
    internal class TypeByteSizes
    {
        public static uint ByteSize => 1;

        public static uint SByteSize => 1;

        public static uint Int16Size => 2;

        public static uint UInt16Size => 2;

        public static uint Int32Size => 4;

        public static uint UInt32Size => 4;

        public static uint Int64Size => 8;

        public static uint UInt64Size => 8;

        public static uint SingleSize => 4;

        public static uint DoubleSize => 8;
    }
}
