namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// Provides a method to read in a help file.
    /// </summary>
    internal interface IHelpFileReader
    {
        /// <summary>
        /// Reads in a help file.
        /// </summary>
        /// <param name="path">The file path of the file to read.</param>
        /// <returns>The content of the help file.</returns>
        string ReadHelpFile(string path);
    }
}
