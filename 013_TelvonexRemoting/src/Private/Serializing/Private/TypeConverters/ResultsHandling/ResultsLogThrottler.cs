/*
 * Counts calls with Interlocked and writes a debug line on a thinning schedule, so high-volume
 * result posting does not flood the log.
 */
using Telvonex.Core.Logging;
using System.Globalization;
using System.Threading;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling
{
    internal class ResultsLogThrottler : IResultsLogThrottler
    {
        private readonly string logMessage;
        private long resultsCounter;

        public ResultsLogThrottler(string logMessage)
        {
            this.logMessage = logMessage;
        }

        public void Log()
        {
            long resultsCount = Interlocked.Increment(ref resultsCounter);

            // Counts 1–99 all log, then only every 100th, 1000th and 10000th: 250 is skipped, 300
            // logs, 1500 is skipped, 2000 logs.
            if (resultsCount >= 10000 && resultsCount % 10000 != 0)
                return;

            if (resultsCount >= 1000 && resultsCount % 1000 != 0)
                return;

            if (resultsCount >= 100 && resultsCount % 100 != 0)
                return;

            Telvonex.Core.Logging.Log.Debug(string.Format(CultureInfo.InvariantCulture, logMessage, resultsCount));
        }
    }
}
