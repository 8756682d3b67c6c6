using System.Collections.Generic;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Settings of an open or save file dialog shown by the view service; the chosen names come back in
    /// <see cref="FileName"/> and <see cref="FileNames"/>.
    /// </summary>
    public interface IFileDialogSettings
    {
        bool AddExtension { get; set; }

        bool CheckFileExists { get; set; }

        bool CheckPathExists { get; set; }

        string DefaultExt { get; set; }

        bool DereferenceLinks { get; set; }

        string Filter { get; set; }

        int FilterIndex { get; set; }

        string FileName { get; set; }

        IEnumerable<string> FileNames { get; }

        string InitialDirectory { get; set; }

        bool RestoreDirectory { get; set; }

        string Title { get; set; }

        bool ValidateNames { get; set; }
    }
}
