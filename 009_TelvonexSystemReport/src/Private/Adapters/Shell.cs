/*
 * Starts external processes without a shell or window and turns the Exited event into an awaitable
 * task. Both public methods register the token to kill the process. When the process then exits
 * with cancellation requested, the awaited task is cancelled instead of completing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.SystemReport.Utilities;

namespace Telvonex.SystemReport.Private.Adapters
{
    internal class Shell : IShell
    {
        public async Task<string> GetProcessOutputAsync(string name, string arguments, CancellationToken ct)
        {
            using var process = CreateProcess(name, arguments, redirectOutput: true);

            // Completed from Exited, which fires only because CreateProcess sets
            // EnableRaisingEvents.
            var processExited = new TaskCompletionSource<object?>();
            process.Exited += (sender, e) =>
            {
                if (ct.IsCancellationRequested)
                {
                    processExited.SetCanceled();
                    return;
                }

                processExited.SetResult(null);
            };

            process.Start();
            // Reading starts before waiting so the output pipe is drained while the process runs.
            // The text is returned only after exit.
            var outputReaderTask = process.StandardOutput.ReadToEndAsync();

            // If the token is already cancelled, Register runs TryKill at once. Disposing the
            // registration after exit stops a later cancel from killing anything.
            using (ct.Register(() => TryKill(process)))
            {
                await processExited.Task;
            }

            return await outputReaderTask;
        }

        public async Task RunProcessAsync(string name, string arguments, CancellationToken ct)
        {
            // Without redirection the child uses the parent's standard streams, and its exit code
            // is not checked.
            using var process = CreateProcess(name, arguments, redirectOutput: false);

            var processExited = new TaskCompletionSource<object?>();
            process.Exited += (sender, e) =>
            {
                if (ct.IsCancellationRequested)
                {
                    processExited.SetCanceled();
                    return;
                }

                processExited.SetResult(null);
            };

            process.Start();

            using (ct.Register(() => TryKill(process)))
            {
                await processExited.Task;
            }
        }

        private static void TryKill(Process process)
        {
            try
            {
                process.Kill();
            }
            catch (Win32Exception)
            {
                // process has already exited.
            }
            catch (InvalidOperationException)
            {
                // process has already exited.
            }
        }

        private static Process CreateProcess(string name, string arguments, bool redirectOutput)
        {
            // UseShellExecute must be false for RedirectStandardOutput to work.
            return new Process
                   {
                       StartInfo = new ProcessStartInfo
                                   {
                                       Arguments = arguments,
                                       CreateNoWindow = true,
                                       FileName = name,
                                       RedirectStandardOutput = redirectOutput,
                                       UseShellExecute = false
                                   },
                       EnableRaisingEvents = true
                   };
        }
    }
}
