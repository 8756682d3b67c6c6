namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// Provides a method for parsing a help file.
    /// </summary>
    internal interface IHelpFileParser
    {
        /// <summary>
        /// Parses the specified help file.
        /// </summary>
        /// <param name="path">The help file's file path.</param>
        /// <param name="content">The help file's content.</param>
        /// <returns>The parsed file.</returns>
        IHelpPageViewModel Parse(string path, string content);
    }
}
