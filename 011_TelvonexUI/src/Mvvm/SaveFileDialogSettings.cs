/*
 * Carries the options for a save-file dialog as plain properties, copying each starting value from
 * a new Microsoft.Win32 SaveFileDialog so settings left untouched keep that dialog's defaults.
 */
using Microsoft.Win32;

namespace Telvonex.UI.Mvvm
{
    public class SaveFileDialogSettings : FileDialogSettings
    {
        public SaveFileDialogSettings()
        {
            // Used only as a source of defaults and never shown.
            var dialog = new SaveFileDialog();
            AddExtension = dialog.AddExtension;
            CheckFileExists = dialog.CheckFileExists;
            CheckPathExists = dialog.CheckPathExists;
            CreatePrompt = dialog.CreatePrompt;
            DefaultExt = dialog.DefaultExt;
            DereferenceLinks = dialog.DereferenceLinks;
            Filter = dialog.Filter;
            FilterIndex = dialog.FilterIndex;
            FileName = dialog.FileName;
            InitialDirectory = dialog.InitialDirectory;
            OverwritePrompt = dialog.OverwritePrompt;
            RestoreDirectory = dialog.RestoreDirectory;
            Title = dialog.Title;
            ValidateNames = dialog.ValidateNames;
        }

        /// <summary>
        /// Save-specific prompts, seeded from the dialog in the constructor like the shared
        /// settings.
        /// </summary>
        public bool CreatePrompt { get; set; }
        public bool OverwritePrompt { get; set; }
    }
}
