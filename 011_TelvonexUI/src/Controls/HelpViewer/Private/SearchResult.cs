/*
 * Pairs a help page with its search score. The page must not be null, while any score value is
 * accepted.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    internal class SearchResult
    {
        public SearchResult(IHelpPageViewModel viewModel, int points)
        {
            Parameter.RequiresNotNull(viewModel);

            ViewModel = viewModel;
            Score = points;
        }

        public IHelpPageViewModel ViewModel { get; private set; }
        public int Score { get; private set; }
    }
}
