/*
 * Runs dxdiag.exe through the injected shell so that it writes a text report into the report's
 * destination folder. If starting the process throws a Win32Exception, a short error file is
 * written there instead, using the injected file system operations. The argument string is built
 * separately and adds the 64-bit switch only when the current process is 64-bit.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.SystemReport.Utilities;

namespace Telvonex.SystemReport.Private.DxDiag
{
    [GeneralComputerInformation]
    internal class DxDiagPlugin : ISystemReportPlugin
    {
        private const string FileName = "dxdiag.txt";
        private const string ErrorFileName = "dxdiag_error.txt";
        private const string ErrorFileContents = "Failed to create dxDiag report.";

        private readonly IFileSystemOperations fileSystemOperations;
        private readonly IShell shell;

        public DxDiagPlugin(IFileSystemOperations fileSystemOperations, IShell shell)
        {
            this.fileSystemOperations = fileSystemOperations;
            this.shell = shell;
        }

        public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
        {
            Log.Info("Creating dxdiag file");

            try
            {
                var dxDiagArgs = GetArgumentsForDxDiag(Path.Combine(reportParameters.DestinationFolder, FileName));

                // Only Win32Exception is caught below, so any other exception, such as one raised
                // on cancellation, leaves this method.
                await shell.RunProcessAsync("dxdiag.exe", dxDiagArgs, ct);
            }
            catch (Win32Exception e)
            {
                Log.Warn("Failed to create DxDiag report.", e);
                var filePath = Path.Combine(reportParameters.DestinationFolder, ErrorFileName);
                fileSystemOperations.TryCreateTextFile(filePath, ErrorFileContents);
            }
        }

        private static string GetArgumentsForDxDiag(string filename)
        {
            var cb = new StringBuilder();
            cb.Append("/whql:off ");
            
            if (Environment.Is64BitProcess)
            {
                cb.Append("/64bit ");
            }
            
            // For folder C:\out in a 64-bit process this yields /whql:off /64bit /t
            // "C:\out\dxdiag.txt"; the quotes keep a path containing spaces as one argument.
            cb.AppendFormat(CultureInfo.InvariantCulture, "/t \"{0}\"", filename);
            
            return cb.ToString();
        }
    }
}
