/*
 * Writes primitive values and raw byte runs in sequence; byte runs may come as a whole array, a
 * slice given by index and count, or a read-only list.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Serialization
{
    public interface ISerializer
    {
		void Write(sbyte value);
		void Write(byte value);
		void Write(byte[] value);
		void Write(byte[] value, uint index, uint count);
		void Write(IReadOnlyList<byte> value);
		void Write(short value);
		void Write(ushort value);
		void Write(int value);
		void Write(UInt32 value);
		void Write(long value);
		void Write(ulong value);
		void Write(float value);
		void Write(double value);
	}
}
