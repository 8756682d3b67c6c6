namespace Telvonex.MediaStreaming.Codecs
{
    /// <summary>
    /// Color information
    /// </summary>
    public class ColorDescription
    {
        /// <summary>
        /// Creates a new color description with <see cref="ColorPrimaries.Unspecified"/>,
        /// <see cref="TransferCharacteristics.Unspecified"/>,<see cref="MatrixCoefficient.Unspecified"/> and
        /// <see cref="ColorRange.Limited"/>.
        /// </summary>
        public ColorDescription()
            : this(
                ColorPrimaries.Unspecified,
                TransferCharacteristics.Unspecified,
                MatrixCoefficient.Unspecified,
                ColorRange.Limited)
        {
        }

        /// <summary>
        /// Creates a new color description with the specified color description values
        /// </summary>
        public ColorDescription(
            ColorPrimaries colorPrimaries,
            TransferCharacteristics transferCharacteristics,
            MatrixCoefficient matrixCoefficients,
            ColorRange colorRange)
        {
            // Values are kept as given; nothing is checked against the format tables.
            ColorPrimaries = colorPrimaries;
            TransferCharacteristics = transferCharacteristics;
            MatrixCoefficients = matrixCoefficients;
            ColorRange = colorRange;
        }

        /// <summary>
        /// Gets the color primary
        /// </summary>
        public ColorPrimaries ColorPrimaries { get; }

        /// <summary>
        /// Gets transfer characteristics
        /// </summary>
        public TransferCharacteristics TransferCharacteristics { get; }

        /// <summary>
        /// Gets matrix coefficients used in deriving luma and chroma signals from the green, blue, and red
        /// primaries.
        /// </summary>
        public MatrixCoefficient MatrixCoefficients { get; }

        /// <summary>
        /// Gets color range
        /// </summary>
        public ColorRange ColorRange { get; }
    }
}
