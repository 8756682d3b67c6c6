/*
 * Reads primitive values and raw byte runs in sequence; one ReadBytes overload returns a new
 * array, the other fills a given destination.
 */
namespace Telvonex.MediaStreaming.Serialization
{
    public interface IDeserializer
    {
		sbyte ReadSByte();
		byte ReadByte();
		byte[] ReadBytes(uint length);
		void ReadBytes(byte[] destination, uint index, uint count);
		short ReadInt16();
		ushort ReadUInt16();
		int ReadInt32();
		uint ReadUInt32();
		long ReadInt64();
		ulong ReadUInt64();
		float ReadSingle();
		double ReadDouble();
	}
}
