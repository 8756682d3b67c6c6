using System;
using System.IO;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// The working state of one report generation: a temporary folder for the images (graphs)
    /// that the page refers to, removed again by CleanUp.
    /// </summary>
    public class Context
    {
        public Context()
        {
            TmpDir = Path.Combine(Path.GetTempPath(), "pdfgen_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(TmpDir);
        }

        public string TmpDir { get; }

        /// <summary>
        /// A new unique file name inside TmpDir with the given extension (".svg").
        /// </summary>
        public string MakeTempFileName(string extension)
        {
            return Path.Combine(TmpDir, Guid.NewGuid().ToString("N") + extension);
        }

        public void CleanUp()
        {
            if (Directory.Exists(TmpDir))
            {
                Directory.Delete(TmpDir, true);
            }
        }
    }
}
