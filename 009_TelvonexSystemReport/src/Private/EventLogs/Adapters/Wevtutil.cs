/*
 * Runs wevtutil.exe synchronously to export one event log channel to a file. Arguments containing
 * a double quote are rejected, and only exit code 0 counts as success. Standard error is added to
 * the warning on failure and logged at debug level on success. Any non-fatal exception becomes
 * false.
 */
using System;
using System.Diagnostics;
using Telvonex.Core.Logging;

namespace Telvonex.SystemReport.Private.EventLogs.Adapters
{
    /// <summary>
    /// Exports a Windows event log to an .evtx file using the built-in <c>wevtutil</c> tool.
    /// </summary>
    internal class Wevtutil : IWevtutil
    {
        /// <summary>
        /// 10000 ms, which is 10 seconds.
        /// </summary>
        private const int TimeoutInMilliseconds = 10000;

        /// <summary>Exports the specified event log channel to the given .evtx file path.</summary>
        /// <param name="channelName">The event log channel name (e.g. "System").</param>
        /// <param name="outputPath">The destination .evtx file path.</param>
        public bool TryExportEventLog(string channelName, string outputPath)
        {
            try
            {
                // Both arguments are wrapped in double quotes, so a quote inside one would end its
                // quoted argument early.
                if (ContainsQuote(channelName) || ContainsQuote(outputPath))
                {
                    Log.Warn($"Invalid characters in wevtutil arguments for '{channelName}', export skipped.");
                    return false;
                }

                // "epl" exports the channel given first to the file given second.
                var startInfo = new ProcessStartInfo
                {
                    FileName = "wevtutil.exe",
                    Arguments = "epl \"" + channelName + "\" \"" + outputPath + "\"",
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true
                };

                using (var process = Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        return false;
                    }

                    // Capture stderr before checking exit code
                    var stderr = process.StandardError.ReadToEnd();

                    // ReadToEnd returns once the process closes stderr. After that the wait allows
                    // up to 10 seconds before the process is killed and false returned.
                    if (!process.WaitForExit(TimeoutInMilliseconds))
                    {
                        process.Kill();
                        Log.Warn($"wevtutil took more than {TimeoutInMilliseconds}ms for '{channelName}', process killed.");
                        return false;
                    }

                    if (process.ExitCode != 0)
                    {
                        // Example: exit code 5 with empty stderr logs only "wevtutil failed for
                        // 'System' (exit code 5)".
                        Log.Warn(string.Format("wevtutil failed for '{0}' (exit code {1})", channelName, process.ExitCode) +
                                         (string.IsNullOrEmpty(stderr)
                                             ? ""
                                             : ": " + stderr));
                    }
                    else if (!string.IsNullOrEmpty(stderr))
                    {
                        Log.Debug($"wevtutil succeeded for '{channelName}' but wrote to stderr: {stderr}");
                    }

                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Exception when extracting '{channelName}' event log with wevtutil: {ex}");
                return false;
            }
        }

        private static bool ContainsQuote(string value)
        {
            // A null value counts as containing no quote.
            return value != null && value.IndexOf('"') >= 0;
        }
    }
}
