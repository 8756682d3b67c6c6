namespace Telvonex.UI.Controls.HelpViewer.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides a method used to search help pages for a specified string.
    /// </summary>
    internal interface IHelpSearchService
    {
        /// <summary>
        /// Searches the provided help pages for the specified text.
        /// </summary>
        /// <param name="pages">The help pages to search.</param>
        /// <param name="searchText">The text to search for.</param>
        /// <returns>An enumerable of search results.</returns>
        Task<IEnumerable<SearchResult>> SearchAsync(
            IEnumerable<IHelpPageViewModel> pages, 
            string searchText);
    }
}
