namespace Telvonex.UI.Controls.HelpViewer
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Provides a method and properties used to interact with 
    /// help page views.
    /// </summary>
    public interface IHelpPageViewModel : IViewModelBase
    {
        /// <summary>
        /// Gets the title of the help page.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the main page text of the help page.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the relative file path of the help page.
        /// </summary>
        Uri FilePath { get; }

        /// <summary>
        /// Gets the subpages of the help page.
        /// </summary>
        IList<IHelpPageViewModel> Subpages { get; }

        /// <summary>
        /// Gets the current visibility of the error message.
        /// </summary>
        Visibility ErrorVisibility { get; }
    }
}
