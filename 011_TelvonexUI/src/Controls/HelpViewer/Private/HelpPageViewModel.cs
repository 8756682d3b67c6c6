/*
 * Holds one help page for the viewer. Its title, search text, file path and error state are fixed
 * when it is built, and its subpages sit in a list that starts empty and is filled by whoever
 * builds the page tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// One parsed help page and its subpages.
    /// </summary>
    internal class HelpPageViewModel : ViewModelBase, IHelpPageViewModel
    {
        public HelpPageViewModel(string title, string text, Uri filePath, bool hasError)
        {
            Title = title;
            Text = text;
            FilePath = filePath;
            // Collapsed, unlike Hidden, takes no layout space, so pages that parsed cleanly leave
            // no gap where the error would show.
            ErrorVisibility = hasError ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Title { get; }

        public string Text { get; }

        public Uri FilePath { get; }

        public IList<IHelpPageViewModel> Subpages { get; } = new List<IHelpPageViewModel>();

        public Visibility ErrorVisibility { get; }
    }
}
