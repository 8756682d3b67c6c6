using System.Collections.Generic;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Defines the content of the samples on a stream, and describes the format of the data.
    /// </summary>
    public class TelvonexMediaType
    {
        /// <summary>
        /// Creates an instance of the class representing TelvonexMediaType.
        /// </summary>
        /// <param name="majorFormat">Identifier of the major format.</param>
        /// <param name="data">Bytes containing the format description.</param>
        public TelvonexMediaType(MajorFormat majorFormat, ByteArraySpan data)
        {
            // The span is kept as given, with no copy.
            MajorFormat = majorFormat;
            MediaTypeData = data;
		}

		/// <summary>
		/// Creates an instance of the class representing TelvonexMediaType.
		/// </summary>
		/// <param name="majorFormat">Identifier of the major format.</param>
		/// <param name="data">Bytes containing the format description.</param>
		public TelvonexMediaType(MajorFormat majorFormat, IReadOnlyList<byte> data)
            : this(majorFormat, ReadOnlyListByteConverter.ToByteArraySpan(data))
        {
        }

        /// <summary>
        /// Creates an instance of the class representing TelvonexMediaType.
        /// </summary>
        /// <param name="majorFormat">Identifier of the major format.</param>
        /// <param name="data">Bytes containing the format description.</param>
        public TelvonexMediaType(MajorFormat majorFormat, byte[] data)
            : this(majorFormat, ReadOnlyListByteConverter.ToByteArraySpan(data))
        {
        }

        /// <summary>
        /// Gets the identifier of the major format.
        /// </summary>
        public MajorFormat MajorFormat { get; }

        /// <summary>
        /// Gets the bytes containing the format description.
        /// </summary>
        public IReadOnlyList<byte> Data => MediaTypeData.ToByteArray();

		/// <summary>
		/// Gets the bytes containing the format description.
		/// </summary>
		public ByteArraySpan MediaTypeData { get; }
	}
}
