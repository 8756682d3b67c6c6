/*
 * Runs one verification from the command line. It reads the request XML into AivConfig, resolves
 * IAivService from a container built here, starts the test, and waits until the service reports a
 * final state through StatusChanged, then writes both reports into the output folder. The wait
 * also ends when CrashOnFaultedTaskExtensions raises TaskFaulted for the background run. Ctrl+C
 * cancels the token, which asks the service to abort, so a cancelled run still ends in a state and
 * still writes its reports. Each status change is printed as the overall state and progress,
 * followed by every step.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using IxtaLin.Applications;
using IxtaLin.Image;
using IxtaLin.Param;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;

namespace Telvonex.Aiv.Windows
{
    public class Aiv
    {
        /// <summary>
        /// Verifies the installation that the request file (args[0], the AivConfig XML) describes
        /// and writes aiv_report.xml and aiv_report.html into the output folder (args[1]). Exit
        /// code 0 when the verification passed, 1 when it didn't, 2 on wrong arguments; Ctrl+C
        /// aborts the run.
        /// </summary>
        public static void Main(string[] args)
        {
            using var abort = new CancellationTokenSource();
            Console.CancelKeyPress += (sender, e) =>
            {
                // Setting Cancel keeps the process alive after Ctrl+C, so the aborted run can
                // still reach a final state and write its reports.
                e.Cancel = true;
                abort.Cancel();
            };
            // GetAwaiter().GetResult() blocks Main until the run ends and rethrows its exception
            // unwrapped rather than as an AggregateException.
            Environment.ExitCode = RunAsync(args, abort.Token).GetAwaiter().GetResult();
        }

        internal static async Task<int> RunAsync(string[] args, CancellationToken abort)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: Telvonex.Aiv.Windows <request.xml> <output folder>");
                return 2;
            }

            AivConfig config;
            try
            {
                using var request = File.OpenRead(args[0]);
                config = (AivConfig)new XmlSerializer(typeof(AivConfig)).Deserialize(request);
            }
            catch (Exception e)
            {
                // TrimEnd drops the trailing space left when there is no inner exception.
                Console.Error.WriteLine($"Cannot read the request {args[0]}: {e.Message} {e.InnerException?.Message}".TrimEnd());
                return 2;
            }

            if (config.TestData == null)
            {
                Console.Error.WriteLine($"The request {args[0]} has no TestData");
                return 2;
            }

            Directory.CreateDirectory(args[1]);
            using var container = BuildContainer();
            var service = container.Resolve<IAivService>();
            await service.RestoreExposureAfterCrashAsync(config.TestData.DeviceSettings);

            // RunContinuationsAsynchronously keeps the code after "await finished.Task" from
            // running inline inside the StatusChanged or TaskFaulted handler that completes the
            // source.
            var finished = new TaskCompletionSource<StateType>(TaskCreationOptions.RunContinuationsAsynchronously);
            service.StatusChanged += (sender, status) =>
            {
                Console.WriteLine($"{status.State} {status.ProgressPercent}% | " +
                    string.Join(" | ", status.Step.Select(step => $"{step.Name} {step.StateType} {step.ProgressPercent}%")));
                // Only the first terminal state counts; TrySetResult ignores later states and any
                // state after a fault.
                if (status.State is StateType.Passed or StateType.NotPassed or StateType.Failed or StateType.Canceled)
                {
                    finished.TrySetResult(status.State);
                }
            };

            // The test run is fire-and-forget: a fault in it ends the wait through TaskFaulted.
            EventHandler<TaskFaultedEventArgs> faulted = (sender, e) => finished.TrySetException(e.FaultedTask.Exception.GetBaseException());
            CrashOnFaultedTaskExtensions.TaskFaulted += faulted;
            StateType state;
            try
            {
                // If the token is already cancelled, Register runs the abort at once. The
                // registration is disposed before the reports are fetched, so a Ctrl+C after that
                // point no longer calls AbortTestAsync.
                using (abort.Register(() => service.AbortTestAsync()))
                {
                    await service.StartTestAsync(config, abort);
                    state = await finished.Task;
                }
            }
            catch (Exception e) when (finished.Task.IsFaulted)
            {
                Console.Error.WriteLine($"The run faulted: {e.GetType().Name}: {e.Message}");
                return 1;
            }
            finally
            {
                // TaskFaulted is static, so the handler is removed on every path, or it would
                // outlive this run.
                CrashOnFaultedTaskExtensions.TaskFaulted -= faulted;
            }

            File.WriteAllText(Path.Combine(args[1], "aiv_report.xml"), await service.GetReportAsync());
            using (var html = await service.GetReportAsHtmlAsync(args[1]))
            {
                File.WriteAllBytes(Path.Combine(args[1], "aiv_report.html"), html.ToArray());
            }

            // Canceled, NotPassed and Failed all give exit code 1.
            return state == StateType.Passed ? 0 : 1;
        }

        /// <summary>
        /// The program's classes, and the camera clients of IxtaLin that its services take.
        /// </summary>
        internal static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<Aiv>();
            builder.RegisterProvider<IParamClient>(() => ParamClientProvider.Provide());
            builder.RegisterProvider<IImageClient>(() => ImageClientProvider.Provide());
            builder.RegisterProvider<IApplicationClient>(() => new ApplicationClientProvider().Provide());
            return builder.Build();
        }
    }
}
