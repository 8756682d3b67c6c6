// Example of 010_Telvonex: the console logger, a log context and a throttled sequence.
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Loggers;
using Telvonex.Core.Threading;

LogConfig.EnableConsoleLogger(LogLevel.Info);
var log = Log.Create();
var throttler = new TaskThrottler(2);

await Log.Context("Example", () => Sequence.ForAsync(1, 4, async (i, control) =>
{
    var square = await throttler.Run(() => Task.FromResult(i * i));
    log.Info("{0} squared is {1}", i, square);
    if (square > 8)
        await control.BreakAsync();
}));
