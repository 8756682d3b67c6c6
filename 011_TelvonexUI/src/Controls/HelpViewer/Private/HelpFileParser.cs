using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// Parses an XHTML help page: its title and its plain text (what the search reads). A page that isn't
    /// well-formed gives a <see cref="HelpPageParseException"/>; <see cref="Parse"/> turns it into a page that
    /// shows its error.
    /// </summary>
    internal class HelpFileParser : IHelpFileParser
    {
        public IHelpPageViewModel Parse(string path, string content)
        {
            var filePath = new Uri(path, UriKind.RelativeOrAbsolute);
            try
            {
                var title = Load(content, path).Descendants().FirstOrDefault(e => e.Name.LocalName == "title")?.Value.Trim();
                return new HelpPageViewModel(string.IsNullOrEmpty(title) ? System.IO.Path.GetFileNameWithoutExtension(path) : title,
                                             ConvertToText(content, path), filePath, false);
            }
            catch (HelpPageParseException)
            {
                return new HelpPageViewModel(System.IO.Path.GetFileNameWithoutExtension(path), string.Empty, filePath, true);
            }
        }

        public static string ConvertToText(string content, string path)
        {
            var document = Load(content, path);
            var body = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "body") ?? document.Root;
            return string.Join(" ", body.DescendantNodes().OfType<XText>().Select(t => t.Value.Trim()).Where(t => t.Length > 0));
        }

        private static XDocument Load(string content, string path)
        {
            try
            {
                return XDocument.Parse(content);
            }
            catch (XmlException ex)
            {
                throw new HelpPageParseException(path, $"Help page {path} is not well-formed: {ex.Message}", ex);
            }
        }
    }
}
