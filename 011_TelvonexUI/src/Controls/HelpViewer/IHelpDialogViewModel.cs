namespace Telvonex.UI.Controls.HelpViewer
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Provides methods and properties used to interact with help dialog views.
    /// </summary>
    public interface IHelpDialogViewModel : IWindowViewModelBase
    {
        /// <summary>
        /// Occurs when a view based on this view model is unloaded.
        /// </summary>
        event EventHandler<EventArgs> Unloaded;

        /// <summary>
        /// Gets a command that searches for the currently entered search text.
        /// </summary>
        AsyncCommand SearchCommand { get; }

        /// <summary>
        /// Gets a command that clears the current search text.
        /// </summary>
        ICommand ClearCommand { get; }

        /// <summary>
        /// Gets a command that navigates to the next viewed page.
        /// </summary>
        ICommand NextCommand { get; }

        /// <summary>
        /// Gets a command that navigates to the previous viewed page.
        /// </summary>
        ICommand PreviousCommand { get; }

        /// <summary>
        /// Gets a command that prints the currently viewed page.
        /// </summary>
        ICommand PrintCommand { get; }

        /// <summary>
        /// Gets a command that changes the zoom level of the currently 
        /// viewed page.
        /// </summary>
        ICommand ZoomCommand { get; }

        /// <summary>
        /// Gets a list of the top-level help pages in the currently 
        /// loaded help file.
        /// </summary>
        IEnumerable<IHelpPageViewModel> Contents { get; }

        /// <summary>
        /// Gets or sets the text to search for.
        /// </summary>
        string SearchText { get; set; }

        /// <summary>
        /// Gets or sets the currently selected item in the <see cref="Contents"/> 
        /// enumerable.
        /// </summary>
        IHelpPageViewModel CurrentItem { get; set; }

        /// <summary>
        /// Gets or sets the currently selected item in the <see cref="SearchResults"/> 
        /// enumerable.
        /// </summary>
        IHelpPageViewModel CurrentSearchItem { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Uri"/> of the currently viewed page.
        /// </summary>
        Uri CurrentUri { get; set; }

        /// <summary>
        /// Gets a list of search results returned from the last search operation.
        /// </summary>
        IEnumerable<IHelpPageViewModel> SearchResults { get; }

        /// <summary>
        /// Gets the text to display in the main section of the help dialog when 
        /// search results contains no results.
        /// </summary>
        string NoSearchResultsText { get; }

        /// <summary>
        /// Gets or sets the current Zoom level of the viewer. Accepted values are 0, 
        /// which represents the "Normal" or 100% zoom level, 1, which represents the 
        /// "Large" or 150% zoom level, and 2 which represents the "Largest" or 200% 
        /// zoom level.
        /// </summary>
        int ZoomLevel { get; set; }

        /// <summary>
        /// Gets the current visibility of the navigation.
        /// </summary>
        Visibility NavigationVisibility { get; }

        /// <summary>
        /// Gets or sets the width of the navigation panel. Set to 0,Auto to collapse it.
        /// </summary>
        GridLength NavigationWidth { get; set; }

        /// <summary>
        /// Loads the viewer.
        /// </summary>
        /// <param name="parameters">Parameters containing items to display in the viewer.</param>
        void Load(HelpDialogParameters parameters);
    }
}
