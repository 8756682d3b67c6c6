/*
 * Maps ExportFormat values to and from their CGI text. Only Matroska is mapped, and any other
 * value or string throws InvalidOperationException.
 */
using System;

namespace IxtaLin.ExportRecording.Private
{
    internal class ExportFormatConverter
    {
        private const string ExportFormatMatroska = "matroska";

        public static string Convert(ExportFormat exportFormat)
        {
            if (exportFormat == ExportFormat.Matroska)
                return ExportFormatMatroska;

            throw new InvalidOperationException($"Invalid export format: {exportFormat}");
        }

        /// <summary>
        /// The comparison is case-sensitive and exact, so "Matroska" or null also throws.
        /// </summary>
        public static ExportFormat Convert(string exportFormat)
        {
            if (exportFormat == ExportFormatMatroska)
                return ExportFormat.Matroska;

            throw new InvalidOperationException("Invalid export format string: " + exportFormat);
        }
    }
}
