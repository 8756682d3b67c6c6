namespace Telvonex.UI.Controls.HelpViewer.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides methods to verify and load help files.
    /// </summary>
    internal interface IHelpParserService
    {
        /// <summary>
        /// Loads the help pages found in the specified file path.
        /// </summary>
        /// <param name="contentsPath">The file path of the Contents.xml file.</param>
        /// <param name="resourcePath">The resource path of the viewer.</param>
        /// <returns>The loaded help pages.</returns>
        Task<IList<IHelpPageViewModel>> LoadHelpPagesAsync(string contentsPath, string resourcePath);

        /// <summary>
        /// Tests the specified help pages for invalid attributes.
        /// </summary>
        /// <param name="resourcePaths">The resource paths of the help pages to test.</param>
        /// <returns>An enumerable of exceptions found in the specified help pages.</returns>
        Task<IList<HelpPageParseException>> VerifyHelpPagesAsync(
            IEnumerable<string> resourcePaths);
    }
}
