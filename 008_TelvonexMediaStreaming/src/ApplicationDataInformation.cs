using System.Globalization;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Immutable class holding information about an application data stream.
    /// </summary>
    public class ApplicationDataInformation
    {
        /// <summary>
        /// Creates an application data information object.
        /// </summary>
        /// <param name="matrix">Transformation matrix.</param>
        internal ApplicationDataInformation(TransformationMatrix matrix)
        {
            // The matrix is kept by reference; no copy is made here.
            Matrix = matrix;
        }

        /// <summary>
        /// Gets transformation matrix.
        /// </summary>
        public TransformationMatrix Matrix { get; }

        /// <summary>
        /// Produces a string representation of this <see cref="ApplicationDataInformation"/> instance.
        /// </summary>
        /// <returns>A string representation of this <see cref="ApplicationDataInformation"/> instance.</returns>
        public override string ToString()
        {
			// Invariant culture keeps the output the same whatever the thread culture is.
			return string.Format(CultureInfo.InvariantCulture, "TransformationMatrix: {0}", Matrix);
		}
	}
}
