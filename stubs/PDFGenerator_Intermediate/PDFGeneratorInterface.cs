// Stand-in for the outside PDF generator library that 001's AivPdfGenerator calls: it hands the
// HTML file to the weasyprint command (Debian package weasyprint) and reports through the callbacks.
using System;
using System.Diagnostics;

namespace PDFGenerator_Intermediate
{
    public class PDFGeneratorInterface : IDisposable
    {
        private Process process;

        /// <summary>
        /// Writes pdfPath from htmlPath; progress is 0 at the start and 100 when the PDF is written,
        /// weasyprint's own messages come as warnings, a failure as an error.
        /// </summary>
        public void Generate(string htmlPath, string pdfPath, Action<int> progress, Action<string> warning, Action<string> error)
        {
            progress?.Invoke(0);
            try
            {
                var startInfo = new ProcessStartInfo("weasyprint") { RedirectStandardError = true, UseShellExecute = false };
                startInfo.ArgumentList.Add(htmlPath);
                startInfo.ArgumentList.Add(pdfPath);
                process = Process.Start(startInfo);
                string line;
                while ((line = process.StandardError.ReadLine()) != null)
                {
                    warning?.Invoke(line);
                }

                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    error?.Invoke("weasyprint exited with code " + process.ExitCode);
                    return;
                }

                progress?.Invoke(100);
            }
            catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException)
            {
                error?.Invoke("weasyprint could not run: " + e.Message);
            }
        }

        public void Dispose()
        {
            process?.Dispose();
            process = null;
        }
    }
}
