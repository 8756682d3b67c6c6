/*
 * Contract for encoding primitives to and decoding them from a byte array. Every call takes the
 * array and index explicitly, so tracking the position belongs to the caller. Reads return the
 * value together with the number of bytes consumed, and writes return the number of bytes written,
 * so callers can advance their own index.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Serialization
{
	/// <summary>
	/// Helper functions for reading and writing bytes in an array.
	/// </summary>
	public interface IByteReaderWriter
	{
		ByteReadResult<byte> ReadByte(byte[] source, uint sourceIndex);
		ByteReadResult<sbyte> ReadSByte(byte[] source, uint sourceIndex);
		ByteReadResult<ushort> ReadUInt16(byte[] source, uint sourceIndex);
		ByteReadResult<short> ReadInt16(byte[] source, uint sourceIndex);
		ByteReadResult<uint> ReadUInt32(byte[] source, uint sourceIndex);
		ByteReadResult<int> ReadInt32(byte[] source, uint sourceIndex);
		ByteReadResult<ulong> ReadUInt64(byte[] source, uint sourceIndex);
		ByteReadResult<long> ReadInt64(byte[] source, uint sourceIndex);
		ByteReadResult<float> ReadSingle(byte[] source, uint sourceIndex);
		ByteReadResult<double> ReadDouble(byte[] source, uint sourceIndex);
		/// <summary>
		/// Returns a new array holding length bytes copied from source at sourceIndex.
		/// </summary>
		ByteReadResult<byte[]> ReadByteArray(byte[] source, uint sourceIndex, uint length);

		/// <summary>
		/// Each Write returns the count of bytes written; ByteSerializer checks this count against
		/// the expected size of the type.
		/// </summary>
		uint Write(byte[] target, uint targetIndex, byte value);
		uint Write(byte[] target, uint targetIndex, sbyte value);
		uint Write(byte[] target, uint targetIndex, ushort value);
		uint Write(byte[] target, uint targetIndex, short value);
		uint Write(byte[] target, uint targetIndex, uint value);
		uint Write(byte[] target, uint targetIndex, int value);
		uint Write(byte[] target, uint targetIndex, ulong value);
		uint Write(byte[] target, uint targetIndex, long value);
		uint Write(byte[] target, uint targetIndex, float value);
		uint Write(byte[] target, uint targetIndex, double value);
		uint Write(byte[] target, uint targetIndex, byte[] value);
	}
}
