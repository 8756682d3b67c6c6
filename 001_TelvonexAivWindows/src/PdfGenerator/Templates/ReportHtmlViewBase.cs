/*
 * Supplies the text buffer that a generated template writes into: both Write overloads append to
 * one lazily created StringBuilder, and ToStringHelper turns expression values into text with a
 * settable format provider.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator.Templates
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Base class of the preprocessed text template ReportHtmlView: collects the written text.
    /// </summary>
    public class ReportHtmlViewBase
    {
        private StringBuilder generationEnvironment;

        protected StringBuilder GenerationEnvironment
        {
            // The builder is created on first use, so writing never meets null; the setter can
            // swap in another builder, and later writes go there.
            get => generationEnvironment ??= new StringBuilder();
            set => generationEnvironment = value;
        }

        public ToStringInstanceHelper ToStringHelper { get; } = new ToStringInstanceHelper();

        public void Write(string textToAppend)
        {
            GenerationEnvironment.Append(textToAppend);
        }

        public void Write(string format, params object[] args)
        {
            // Formatted writes use the current culture, while ToStringHelper defaults to the
            // invariant culture, so the two can format the same number differently.
            GenerationEnvironment.AppendFormat(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Turns values into text with the culture the template sets.
        /// </summary>
        public class ToStringInstanceHelper
        {
            public IFormatProvider FormatProvider { get; set; } = CultureInfo.InvariantCulture;

            public string ToStringWithCulture(object objectToConvert)
            {
                if (objectToConvert is IConvertible convertible)
                {
                    // Numbers, dates and other IConvertible values honour FormatProvider; anything
                    // else uses its own ToString, and null gives null.
                    return convertible.ToString(FormatProvider);
                }

                return objectToConvert?.ToString();
            }
        }
    }
}
