/*
 * Holds the options for a file dialog as plain settable properties. This class sets no defaults,
 * so an instance starts with every flag false, FilterIndex 0 and each string null.
 */
using System.Collections.Generic;

namespace Telvonex.UI.Mvvm
{
    public abstract class FileDialogSettings : IFileDialogSettings
    {
        protected FileDialogSettings()
        {
        }

        public bool AddExtension { get; set; }

        public bool CheckFileExists { get; set; }

        public bool CheckPathExists { get; set; }

        public string DefaultExt { get; set; }

        public bool DereferenceLinks { get; set; }

        public string Filter { get; set; }

        public int FilterIndex { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// FileNames has an internal setter, so code outside this assembly can read it but not
        /// assign it.
        /// </summary>
        public IEnumerable<string> FileNames { get; internal set; }

        public string InitialDirectory { get; set; }

        public bool RestoreDirectory { get; set; }

        public string Title { get; set; }

        public bool ValidateNames { get; set; }
    }
}
