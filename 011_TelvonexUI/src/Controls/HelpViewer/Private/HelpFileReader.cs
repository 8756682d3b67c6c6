using System.IO;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// Reads a help page from disk.
    /// </summary>
    internal class HelpFileReader : IHelpFileReader
    {
        public string ReadHelpFile(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
