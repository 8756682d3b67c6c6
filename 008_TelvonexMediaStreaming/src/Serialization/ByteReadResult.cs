namespace Telvonex.MediaStreaming.Serialization
{
    /// <summary>
    ///    Represents a read result where the new position is incremented. 
    /// </summary>
    /// <typeparam name="T">The type of the value that has been read.</typeparam>
    public class ByteReadResult<T>
    {
        /// <summary>
        ///   Initializes the <see cref="Telvonex.MediaStreaming.Serialization.ByteReadResult{T}"/> class.
        /// </summary>
        /// <param name="value">The value that was read.</param>
        /// <param name="readBytes">The number of bytes read while reading the value.</param>
        public ByteReadResult(T value, uint readBytes)
        {
            // NumberBytes lets callers advance their own index by what was consumed; for
            // fixed-size values it equals the type size.
            this.Value = value;
            this.NumberBytes = readBytes;
        }

        /// <summary>
        ///   Gets the value read.
        /// </summary>
        public T Value
        {
            get; private set;
        }

        /// <summary>
        ///   Gets the number of bytes read while reading the value.
        /// </summary>
        public uint NumberBytes
        {
            get; private set;
        }
    }
}
