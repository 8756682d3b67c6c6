using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Core.Text;
using JetBrains.Annotations;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    ///     Memory efficient byte data container.
    ///     <para />
    ///     Integer is the preferred numerical type for indexing and counting entities in .NET: https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/builtin-types/integral-numeric-types#integer
    ///     <para />
    ///     Telvonex does not have a naming convention for non-method, non-type public properties. Follow .NET convention.
    ///     IeeeStandards: https://learn.microsoft.com/en-us/dotnet/standard/design-guidelines/naming-guidelines#capitalization-rules-for-identifiers: "Capitalize both characters of two-character acronyms, except the first word of a camel-cased identifier."
    ///     Others: https://learn.microsoft.com/en-us/dotnet/standard/design-guidelines/naming-guidelines#capitalization-rules-for-identifiers: "Capitalize only the first character of acronyms with three or more characters, even if the acronym is longer than three characters."
    ///     <para />
    ///     Naming convention for parameters is camelCase.
    /// </summary>
    public struct ByteArraySpan : IEquatable<ByteArraySpan>, IEnumerable<byte>
    {
        /// <summary>
        /// A view of a byte list with no copy: Length bytes starting at index. The list is shared
        /// with whoever created it, so changes to it show through.
        /// </summary>
        private readonly IReadOnlyList<byte> data;
        private readonly uint index;

        /// <summary />
        public ByteArraySpan([CanBeNull] IReadOnlyList<byte> data, uint index, uint length)
        {
            // A null list is only allowed with index and length of zero, and it becomes the shared
            // empty array.
            if (data == null)
            {
                Parameter.Requires(index == 0);
                Parameter.Requires(length == 0);

                this.data = EmptyData;
                this.index = 0;
                Length = 0;
                return;
            }

            // The sum is unsigned and can wrap, so a very large index plus length may pass this
            // check.
            Parameter.Requires(index + length <= (uint) data.Count);

            this.data = data;
            this.index = index;
            Length = length;
        }

        /// <summary />
        public ByteArraySpan([CanBeNull] IReadOnlyList<byte> data)
            : this(data, 0, data != null ? (uint) data.Count : 0)
        {
        }

        /// <summary />
        public uint Length { get; }

        /// <summary>
        /// A default struct has a null data field, and this property turns it into the empty array.
        /// </summary>
        private IReadOnlyList<byte> Data => data ?? EmptyData;

        /// <summary />
        public Byte this[uint offset]
        {
            get => data[(int) (index + offset)];
            // Only a span over a writable list (a byte array) can be written to.
            set => ((IList<byte>)data)[(int) (index + offset)] = value;
        }

        /// <summary>
        /// Copies the given span into this one, starting at position.
        /// </summary>
        public void Write(ByteArraySpan span, uint position)
        {
            Parameter.Requires(position + span.Length <= Length);
            for (uint i = 0; i < span.Length; i++)
            {
                this[position + i] = span[i];
            }
        }

        /// <summary />
        public static implicit operator ByteArraySpan(byte[] data) => new ByteArraySpan(data);

        /// <summary />
        public static bool operator ==(ByteArraySpan left, ByteArraySpan right) => left.Equals(right);

        /// <summary />
        public static bool operator !=(ByteArraySpan left, ByteArraySpan right) => !(left == right);

        /// <summary />
        public static ByteArraySpan ToByteArraySpan(byte[] data) => new ByteArraySpan(data);

        /// <summary />
        [Pure]
        public void WriteTo(WriteByteArraySegment writeAction)
        {
            Parameter.RequiresNotNull(writeAction);
            writeAction(Data, index, Length);
        }

        /// <summary />
        public T WriteTo<T>(WriteByteArraySegment<T> writeAction)
        {
            Parameter.RequiresNotNull(writeAction);
            return writeAction(Data, index, Length);
        }

        /// <summary />
        [Pure]
        public ByteArraySpan Slice(uint startIndex, uint length)
        {
            ThrowIfNotEnoughSourceData(startIndex, length);
            // The bounds check is against this span's Length, so a slice can never reach bytes
            // outside the parent view.
            return new ByteArraySpan(data, index + startIndex, length);
        }

        /// <summary />
        [Pure]
        public byte[] ToByteArray()
        {
            if (data == null)
            {
                return EmptyData;
            }

            // When the view covers the whole list the bytes are still copied, so the caller may
            // change the result freely.
            if (index == 0 && Length == data.Count)
            {
                return data.ToArray();
            }

            byte[] bytes = new byte[Length];
            // A list that is not a byte[] is first copied whole into an array, then the requested
            // range is copied out.
            Array.Copy(data as byte[] ?? data.ToArray(), index, bytes, 0, Length);
            return bytes;
        }

        /// <summary />
        public IEnumerator<byte> GetEnumerator()
        {
            for (int i = (int) index; i < Length + index; i++)
            {
                yield return data[i];
            }
        }

        /// <summary />
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary />
        public bool Equals(ByteArraySpan other) => Data == other.Data && index == other.index && Length == other.Length;

        /// <summary />
        public override bool Equals(object obj)
        {
            if (obj is ByteArraySpan byteArraySpan)
            {
                return Equals(byteArraySpan);
            }

            return false;
        }

        /// <summary />
        public override int GetHashCode()
        {
            return Data.GetHashCode() ^ index.GetHashCode() ^ Length.GetHashCode();
        }

        private static readonly byte[] EmptyData = new byte[0];

        private void ThrowIfNotEnoughSourceData(uint offset, uint requestedLength)
        {
            if (offset + requestedLength > Length)
            {
                throw new GeneralMediaException($"Not enough data. Requested length: {requestedLength}, start index: {offset}, total available: {Length}");
            }
        }
    }
}
