using System;

namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// A help page that can't be parsed; <see cref="Path"/> names the page.
    /// </summary>
    public class HelpPageParseException : Exception
    {
        public HelpPageParseException(string path, string message, Exception innerException)
            : base(message, innerException)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
