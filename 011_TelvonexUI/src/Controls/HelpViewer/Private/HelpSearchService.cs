/*
 * Scores help pages against a search phrase on a background task and returns them best first. Each
 * page tree is walked depth first, and all scores go into one shared list, which IsAdded also
 * reads to skip pages whose file path already has a result.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    internal class HelpSearchService : IHelpSearchService
    {
        /// <summary>
        /// A title equal to the search text, ignoring case, earns this flat score in place of the
        /// per-occurrence title score.
        /// </summary>
        private const int MachtingTitlePoints = 50;
        private const int PartialTitleMatchPoints = 20;

        public Task<IEnumerable<SearchResult>> SearchAsync(IEnumerable<IHelpPageViewModel> pages, string searchText)
        {
            Parameter.RequiresNotNull(pages);
            Parameter.RequiresNotNullOrWhiteSpace(searchText);

            return TaskEx.Run<IEnumerable<SearchResult>>(() => {
                                  IList<SearchResult> results = new List<SearchResult>();
                                  foreach (IHelpPageViewModel page in pages)
                                  {
                                      SearchPage(page, searchText, results);
                                  }
                                  // OrderByDescending is deferred, so the sorting happens when the
                                  // caller enumerates the result.
                                  return results.OrderByDescending(it => it.Score);
                              });
        }

        private static void SearchPage(IHelpPageViewModel helpPage, string searchText, IList<SearchResult> results)
        {
            // A page that already has a result is not scored again, but its subpages are still
            // searched below.
            if (!IsAdded(results, helpPage))
            {
                int Points = 0;
                searchText = searchText.ToLower(CultureInfo.CurrentUICulture);
                if (helpPage.Title.Equals(searchText,System.StringComparison.OrdinalIgnoreCase))
                {
                    Points += MachtingTitlePoints;
                }
                else
                {
                    Points += CountOccurrences(helpPage.Title, searchText) * PartialTitleMatchPoints;
                }
                // Each body occurrence adds one point, so title "Printing", search "print" and
                // three body hits give 20 + 3 = 23.
                Points += CountOccurrences(helpPage.Text, searchText);
                if (Points != 0)
                {
                    results.Add(new SearchResult(helpPage, Points));
                }
            }
            foreach (IHelpPageViewModel page in helpPage.Subpages)
            {
                SearchPage(page, searchText, results);
            }
        }

        private static bool IsAdded(IEnumerable<SearchResult> results, IHelpPageViewModel helpPage)
        {
            return results.Contains(item => item.ViewModel.FilePath == helpPage.FilePath);
        }

        private static int CountOccurrences(string text, string searchText)
        {            
            // Escaping makes characters such as "." or "+" match literally, and matches do not
            // overlap, so "aa" in "aaaa" counts 2.
            return Regex.Matches(text, Regex.Escape(searchText), RegexOptions.IgnoreCase).Count;
        }      
    }
}
