/*
 * Holds a sequence of bytes that may be spread over several ByteArraySpans without copying them. A
 * value is one non-empty span, a list of spans, or empty when neither is set. Members test
 * singleSpan.Length first, then byteArraySpans, and otherwise fall back to the empty case.
 * Slicing, indexing and enumeration walk the component spans and keep referring to the same
 * backing data, while ToByteArray and the multi-span path of ToByteArraySpan copy into one new
 * array. Equals compares span identity, whereas ContentEquals compares bytes.
 */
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
    ///     Memory efficient byte data container. The data is stored either in a single ByteArraySlice or
    ///     a List of ByteArraySlices
    ///     <para />
    ///     Integer is the preferred numerical type for indexing and counting entities in .NET: https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/builtin-types/integral-numeric-types#integer
    ///     <para />
    ///     Telvonex does not have a naming convention for non-method, non-type public properties. Follow .NET convention.
    ///     IeeeStandards: https://learn.microsoft.com/en-us/dotnet/standard/design-guidelines/naming-guidelines#capitalization-rules-for-identifiers: "Capitalize both characters of two-character acronyms, except the first word of a camel-cased identifier."
    ///     Others: https://learn.microsoft.com/en-us/dotnet/standard/design-guidelines/naming-guidelines#capitalization-rules-for-identifiers: "Capitalize only the first character of acronyms with three or more characters, even if the acronym is longer than three characters."
    ///     <para />
    ///     Naming convention for parameters is camelCase.
    ///     <para />
    /// </summary>
    public struct DataSpan : IEquatable<DataSpan>, IEnumerable<byte>
    {
        /// <summary>
        /// Set only by the list constructors; the list is stored by reference, so later changes to
        /// the caller's list show through this value.
        /// </summary>
        private readonly IReadOnlyList<ByteArraySpan> byteArraySpans;
        /// <summary>
        /// Takes priority over byteArraySpans whenever its Length is non-zero; the default value,
        /// with length 0, marks the multi-span or empty form.
        /// </summary>
        private readonly ByteArraySpan singleSpan;

        /// <summary />
        public DataSpan(ByteArraySpan byteArraySpan)
        {
            // An empty span leaves both forms unset, which makes this an empty DataSpan.
            singleSpan = byteArraySpan;
            byteArraySpans = null;
        }

        /// <summary />
        public DataSpan(byte[] data)
            : this(new ByteArraySpan(data))
        {
        }

        /// <summary />
        public DataSpan(IReadOnlyList<byte> data)
            : this(new ByteArraySpan(data))
        {
        }

        /// <summary />
        public DataSpan(byte[] data, uint index, uint length)
            : this(new ByteArraySpan(data, index, length))
        {
        }

        /// <summary />
        public DataSpan(IReadOnlyList<ByteArraySpan> byteArraySpans)
        {
            Parameter.RequiresNotNull(byteArraySpans);

            // Zero-length spans in the list are kept, so WriteTo callbacks and enumeration still
            // visit them, and an empty list gives Length 0.
            this.byteArraySpans = byteArraySpans;
            singleSpan = default; // Empty
        }

        /// <summary />
        public DataSpan(IReadOnlyList<DataSpan> dataSpans)
        {
            Parameter.RequiresNotNull(dataSpans);

            List<ByteArraySpan> byteArraySlices = new List<ByteArraySpan>();

            // Flattens nested values into one new list: non-empty single spans are added,
            // multi-span values contribute all their spans, and empty values are dropped, so
            // inputs [A] and [B, C] give [A, B, C].
            foreach (DataSpan dataSpan in dataSpans)
            {
                if (dataSpan.singleSpan.Length > 0)
                {
                    byteArraySlices.Add(dataSpan.singleSpan);
                }
                else if (dataSpan.byteArraySpans != null)
                {
                    byteArraySlices.AddRange(dataSpan.byteArraySpans);
                }
            }

            byteArraySpans = byteArraySlices;
            singleSpan = default; // Empty
        }

        /// <summary />
        public IEnumerable<ByteArraySpan> ByteArraySpans
        {
            get
            {
                if (singleSpan.Length > 0)
                {
                    // Yields one element lazily rather than allocating an array.
                    return GetSingleByteArraySpan();
                }

                if (byteArraySpans != null)
                {
                    return byteArraySpans;
                }

                return Enumerable.Empty<ByteArraySpan>();
            }
        }

        /// <summary />
        public uint Length
        {
            get
            {
                if (singleSpan.Length > 0)
                {
                    return singleSpan.Length;
                }

                if (byteArraySpans != null)
                {
                    // Recomputed on every call, which costs one pass over the spans.
                    return (uint) byteArraySpans.Sum(u => u.Length);
                }

                return 0;
            }
        }

        /// <summary />
        public Byte this[uint offset] => GetByte(offset);

        /// <summary />
        public static implicit operator DataSpan(byte[] data) => new DataSpan(data);

        /// <summary />
        public static implicit operator DataSpan(ByteArraySpan byteArraySpan) => new DataSpan(byteArraySpan);

        /// <summary />
        public static bool operator ==(DataSpan left, DataSpan right) => left.Equals(right);

        /// <summary />
        public static bool operator !=(DataSpan left, DataSpan right) => !(left == right);

        /// <summary />
        public static DataSpan ToDataSpan(ByteArraySpan byteArraySpan) => new DataSpan(byteArraySpan);

        /// <summary />
        public DataSpan Slice(uint startIndex, uint length)
        {
            if (singleSpan.Length > 0)
            {
                // A single span slices to another single span, which is converted back to a
                // DataSpan implicitly.
                return singleSpan.Slice(startIndex, length);
            }

            if (byteArraySpans != null)
            {
                return SliceMultiSpans(startIndex, length);
            }

            // On an empty value only a zero start with zero length passes this check, and the
            // result is another empty value.
            ThrowIfNotEnoughSourceData(startIndex, length);
            return new ByteArraySpan();
        }

        /// <summary />
        public void WriteTo(WriteByteArraySegment writeAction)
        {
            Parameter.RequiresNotNull(writeAction);
            // An empty value invokes the callback zero times; in the multi-span form the callback
            // runs once per component span, in order, including zero-length ones.
            if (singleSpan.Length > 0)
            {
                singleSpan.WriteTo(writeAction);
            }
            else if (byteArraySpans != null)
            {
                foreach (ByteArraySpan byteArraySpan in byteArraySpans)
                {
                    byteArraySpan.WriteTo(writeAction);
                }
            }
        }

        /// <summary />
        public void WriteTo(Action<ByteArraySpan> writeAction)
        {
            Parameter.RequiresNotNull(writeAction);
            // Same dispatch as the delegate overload, but the callback receives whole spans;
            // BufferingDataSpanWriter relies on this to see each component separately.
            if (singleSpan.Length > 0)
            {
                writeAction(singleSpan);
            }
            else if (byteArraySpans != null)
            {
                foreach (ByteArraySpan byteArraySpan in byteArraySpans)
                {
                    writeAction(byteArraySpan);
                }
            }
        }

        /// <summary />
        public ByteArraySpan ToByteArraySpan()
        {
            if (singleSpan.Length > 0)
            {
                // Returned as is and shares its backing data; only the multi-span form is copied
                // into a new array, which the byte[] conversion wraps.
                return singleSpan;
            }

            if (byteArraySpans != null)
            {
                return ToByteArrayFromMultipleSpans(byteArraySpans, Length);
            }

            return new ByteArraySpan();
        }

        /// <summary />
        public byte[] ToByteArray()
        {
            if (singleSpan.Length > 0)
            {
                // ByteArraySpan.ToByteArray copies the bytes, so each form returns a new array.
                return singleSpan.ToByteArray();
            }

            if (byteArraySpans != null)
            {
                return ToByteArrayFromMultipleSpans(byteArraySpans, Length);
            }

            return new byte[0];
        }

        /// <summary />
        public IEnumerator<byte> GetEnumerator()
        {
            // Wraps the single span in an array so both forms go through the same nested loop.
            IEnumerable<ByteArraySpan> spans = singleSpan.Length > 0 ? new[] {singleSpan} : byteArraySpans ?? Enumerable.Empty<ByteArraySpan>();

            foreach (ByteArraySpan span in spans)
            {
                foreach (var b in span)
                {
                    yield return b;
                }
            }
        }

        /// <summary />
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary />
        public bool Equals(DataSpan other)
        {
            // Identity, not content: spans match only when they share the same backing list, index
            // and length. Equal bytes in different arrays therefore compare unequal, and a single
            // span never equals a one-element list that holds it.
            return singleSpan == other.singleSpan && ByteArraySpansEqual(other);
        }

        /// <summary />
        public override bool Equals(object obj)
        {
            if (obj is DataSpan dataSpan)
            {
                return Equals(dataSpan);
            }

            return false;
        }

        /// <summary />
        public override int GetHashCode()
        {
            if (byteArraySpans == null)
            {
                return singleSpan.GetHashCode();
            }

            // Starts from the hash of the default singleSpan and folds in each span with a
            // multiplier of 31, wrapping on overflow, so span order matters here as it does in
            // Equals.
            return byteArraySpans.Aggregate(singleSpan.GetHashCode(), (hash, span) => unchecked(hash * 31 + span.GetHashCode()));
        }

        /// <summary />
        public override string ToString()
        {
            return $"DataSpan {Length} bytes".I();
        }

        /// <summary />
        public static bool ContentEquals(DataSpan span1, DataSpan span2)
        {
            // Static object.Equals reaches the Equals override above, so identical spans return
            // early without reading any bytes.
            if (Equals(span1, span2))
            {
                return true;
            }

            if (span1.Length != span2.Length)
            {
                return false;
            }

            using (var span1Enumerator = span1.GetEnumerator())
            using (var span2Enumerator = span2.GetEnumerator())
            {
                // The lengths are equal at this point, so both enumerators end together and
                // span1's MoveNext alone decides when the loop stops.
                while (true)
                {
                    if (span1Enumerator.Current != span2Enumerator.Current)
                    {
                        return false;
                    }

                    if (!span1Enumerator.MoveNext())
                    {
                        break;
                    }

                    span2Enumerator.MoveNext();
                }
            }

            return true;
        }


        private static byte[] ToByteArrayFromMultipleSpans([ItemNotNull] IEnumerable<ByteArraySpan> spans,
            uint totalLength)
        {
            // Example: spans of 3 and 2 bytes fill positions 0 to 2 and then 3 to 4 of a 5-byte
            // array.
            byte[] bytes = new byte[totalLength];
            var index = 0U;

            foreach (ByteArraySpan span in spans)
            {
                // The lambda reads this per-iteration copy as the destination offset for the
                // current span.
                var indexCopy = index;
                span.WriteTo((source, sourceIndex, length) =>
                {
                    // Array.Copy needs an array, so a backing list that is not a byte[] is first
                    // copied whole.
                    Array.Copy(source as byte[] ?? source.ToArray(), sourceIndex, bytes, indexCopy, length);
                });

                index += span.Length;
            }

            return bytes;
        }

        private DataSpan SliceMultiSpans(uint startIndex, uint length)
        {
            // Checked against the total length first, so the loop below can assume the range is
            // covered.
            ThrowIfNotEnoughSourceData(startIndex, length);

            uint endIndex = startIndex + length;
            List<ByteArraySpan> slicedByteArraySpans = new List<ByteArraySpan>();

            uint currentIndex = 0;
            foreach (ByteArraySpan byteArraySpan in byteArraySpans)
            {
                // Example: with spans of 4, 6 and 5 bytes, slice (3, 5) gives endIndex 8. The
                // first span yields offset 3 and length 1, the second offset 0 and length 4, and
                // the third starts at 10 and is skipped. The inclusive comparisons also admit
                // spans that only touch the range; their overlap is 0, so they are dropped.
                if (currentIndex <= endIndex && currentIndex + byteArraySpan.Length >= startIndex)
                {
                    uint overlapStart = Math.Max(currentIndex, startIndex);
                    uint overlapEnd = Math.Min(currentIndex + byteArraySpan.Length, endIndex);

                    uint relativeStartIndex = overlapStart - currentIndex;
                    uint overlapLength = overlapEnd - overlapStart;

                    if (overlapLength > 0)
                    {
                        slicedByteArraySpans.Add(byteArraySpan.Slice(relativeStartIndex, overlapLength));
                    }
                }

                currentIndex += byteArraySpan.Length;
            }

            // One piece becomes a single-span value through the implicit conversion. Otherwise a
            // list-backed value is built, including from zero pieces when the slice length is 0.
            if (slicedByteArraySpans.Count == 1)
            {
                return slicedByteArraySpans[0];
            }

            return new DataSpan(slicedByteArraySpans);
        }

        private void ThrowIfNotEnoughSourceData(uint startIndex, uint length)
        {
            if (startIndex + length > Length)
            {
                throw new GeneralMediaException(
                    $"Not enough data. Requested length: {length}, start index: {startIndex}, total available: {Length}");
            }
        }

        private IEnumerable<ByteArraySpan> GetSingleByteArraySpan()
        {
            yield return singleSpan;
        }

        private bool ByteArraySpansEqual(DataSpan other)
        {
            // Both null covers single-span or empty values, which were already compared through
            // singleSpan.
            if (byteArraySpans == null && other.byteArraySpans == null)
            {
                return true;
            }

            if (byteArraySpans == null || other.byteArraySpans == null || byteArraySpans.Count != other.byteArraySpans.Count)
            {
                return false;
            }

            // Compares the spans element by element at the same positions.
            return !byteArraySpans.Where((span, i) => span != other.byteArraySpans[i]).Any();
        }

        private byte GetByte(uint offset)
        {
            // Length is 0 for an empty value, so this check rejects every offset there before the
            // form checks below.
            Parameter.Requires(offset < Length, "{0} {1}", offset, Length);
            if (singleSpan.Length > 0)
            {
                return singleSpan[offset];
            }

            if (byteArraySpans != null)
            {
                return GetByteWhenMultiSpans(offset);
            }

            throw Asserter.FailException();
        }

        private byte GetByteWhenMultiSpans(uint offset)
        {
            // Linear walk over the spans: with spans of 4 and 6 bytes, offset 5 skips the first (5
            // is not below 4) and returns byte 1 of the second.
            uint currentIndex = 0;
            foreach (ByteArraySpan byteArraySpan in byteArraySpans)
            {
                if (offset < currentIndex + byteArraySpan.Length)
                {
                    return byteArraySpan[offset - currentIndex];
                }

                currentIndex += byteArraySpan.Length;
            }

            throw Asserter.FailException();
        }
    }
}
