/*
 * Counts calls with Interlocked and logs at a thinning rate. It logs every call up to 99, then
 * every 100th call up to 999, every 1000th call up to 9999, and every 10000th call after that.
 */
using System.Threading;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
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
            var counter = Interlocked.Increment(ref this.resultsCounter);
            if ((counter < 10000 || counter % 10000 == 0) &&
                (counter < 1000 || counter % 1000 == 0) &&
                (counter < 100 || counter % 100 == 0))
            {
                // The count fills the message's {0} and is formatted with invariant culture.
                Telvonex.Core.Logging.Log.Debug(string.Format(System.Globalization.CultureInfo.InvariantCulture, this.logMessage, counter));
            }
        }
    }
}
