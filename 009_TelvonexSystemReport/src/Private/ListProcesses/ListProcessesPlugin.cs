/*
 * Lists the running processes, sorts them by name and writes each as a fixed-width row of name, id
 * and executable path to a text file in the report's destination folder, through the injected
 * file-system operations. If listing raises a Win32Exception, a short error file is written
 * instead. All work runs synchronously before the already-completed task is returned.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.SystemReport.Utilities;

namespace Telvonex.SystemReport.Private.ListProcesses
{
    /// <summary>
    /// Lists all running processes on the local computer.
    /// </summary>
    [GeneralComputerInformation]
    class ListProcessesPlugin : ISystemReportPlugin
    {
        private const string FileName = "AllProcesses.txt";
        private const string ErrorFileName = "AllProcesses_error.txt";
        private const string ErrorFileContents = "Failed to create process list";
        private readonly IFileSystemOperations fileSystemOperations;

        public ListProcessesPlugin(IFileSystemOperations fileSystemOperations)
        {
            this.fileSystemOperations = fileSystemOperations;
        }

        /// <inheritdoc />
        public Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
        {
            Log.Info("Listing running processes");
            try
            {
                var allProcesses = Process.GetProcesses();

                // Width is the longest process name plus one space of padding; for example, a
                // longest name of 7 characters gives a width of 8.
                int processNameColumnWidth = allProcesses.Max(p => p.ProcessName.Length) + 1;
                // For example, the largest id 4321 has Log10 of about 3.63, which truncates to 3
                // and becomes 4 digits, giving a width of 5 with padding.
                int processIdColumnWidth = allProcesses.Max(p => GetColumnWidthOfNumber(p.Id)) + 1;
                // Doubled braces become literal braces, so widths 8 and 5 yield "{0, -8}{1,
                // -5}{2}", with both columns left-aligned.
                string rowFormat = $"{{0, -{processNameColumnWidth}}}{{1, -{processIdColumnWidth}}}{{2}}";

                StringBuilder contents = new StringBuilder();
                foreach (var process in allProcesses.OrderBy(p => p.ProcessName))
                {
                    string processPath = GetProcessPath(process);
                    // Invariant culture keeps the id formatting the same on any machine locale.
                    string row = string.Format(CultureInfo.InvariantCulture, rowFormat, process.ProcessName, process.Id, processPath);
                    contents.AppendLine(row);
                }

                string file = Path.Combine(reportParameters.DestinationFolder, FileName);
                // A write failure is only logged and does not throw.
                if (!fileSystemOperations.TryCreateTextFile(file, contents.ToString()))
                {
                    Log.Warn("Failed to create running processes file");
                }
            }
            catch (Win32Exception ex)
            {
                // Only a Win32Exception is caught here, so any other exception reaches the caller.
                Log.Warn("Could not list processes.\n" + ex);
                string file = Path.Combine(reportParameters.DestinationFolder, ErrorFileName);
                if (!fileSystemOperations.TryCreateTextFile(file, ErrorFileContents))
                {
                    Log.Warn("Failed to create running processes error message file");
                }

            }

            return Task.CompletedTask;
        }

        private static string GetProcessPath(Process process)
        {
            try
            {
                // Reading MainModule can throw for some processes. Any exception, and a null
                // module, both yield an empty path, so one process cannot stop the listing.
                return process.MainModule?.FileName ?? string.Empty;
            }
            catch (Exception)
            // ReSharper disable once EmptyGeneralCatchClause
            {
            }
            return string.Empty;
        }

        private static int GetColumnWidthOfNumber(int number)
        {
            return (int)Math.Log10(number) + 1;
        }
    }
}
