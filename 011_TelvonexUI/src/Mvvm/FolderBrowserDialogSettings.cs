/*
 * Holds folder-browser dialog options, starting from an empty selected path and description, the
 * desktop as root folder, and the new-folder button shown.
 */
using System;

namespace Telvonex.UI.Mvvm
{
    public class FolderBrowserDialogSettings
    {
        public FolderBrowserDialogSettings()
        {
            this.SelectedPath = string.Empty;
            this.BrowserDescription = string.Empty;
            this.RootFolder = Environment.SpecialFolder.Desktop;
            this.ShowNewFolderButton = true;
        }

        public string SelectedPath { get; set; }

        public string BrowserDescription { get; set; }

        public Environment.SpecialFolder RootFolder { get; set; }

        public bool ShowNewFolderButton { get; set; }
    }
}
