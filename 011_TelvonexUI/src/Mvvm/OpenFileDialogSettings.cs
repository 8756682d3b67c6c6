/*
 * Carries the options for an open-file dialog as plain properties, each seeded in the constructor
 * from a freshly built Microsoft.Win32 OpenFileDialog, so settings left unchanged match that
 * dialog's own defaults.
 */
using Microsoft.Win32;

namespace Telvonex.UI.Mvvm
{
    public class OpenFileDialogSettings : FileDialogSettings
    {
        public OpenFileDialogSettings()
        {
            // Built only to read its default values; it is never shown.
            var dialog = new OpenFileDialog();
            AddExtension = dialog.AddExtension;
            CheckFileExists = dialog.CheckFileExists;
            CheckPathExists = dialog.CheckPathExists;
            DefaultExt = dialog.DefaultExt;
            DereferenceLinks = dialog.DereferenceLinks;
            FileName = dialog.FileName;
            Filter = dialog.Filter;
            FilterIndex = dialog.FilterIndex;
            InitialDirectory = dialog.InitialDirectory;
            MultipleSelect = dialog.Multiselect;
            RestoreDirectory = dialog.RestoreDirectory;
            Title = dialog.Title;
            ValidateNames = dialog.ValidateNames;
        }

        public bool MultipleSelect { get; set; }
    }
}
