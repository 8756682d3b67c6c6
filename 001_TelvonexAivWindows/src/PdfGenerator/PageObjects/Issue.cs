/*
 * Wraps a report Error for display, keeping its code and description and joining them into one
 * line of text.
 */
using System.Globalization;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// An error of the report as the page shows it.
    /// </summary>
    public class Issue
    {
        public Issue(Error error)
        {
            Code = error.ErrorCode;
            Description = error.Description;
        }

        public int Code { get; }

        public string Description { get; }

        public string GetInfo()
        {
            var code = Code.ToString(CultureInfo.InvariantCulture);
            // Description "Disk full" with code 5 gives "Disk full (error 5)"; a blank or
            // whitespace description gives "Error 5".
            return string.IsNullOrWhiteSpace(Description) ? "Error " + code : Description + " (error " + code + ")";
        }
    }
}
