using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// Provides functionality to log any Information messages, 
    /// handled problems and rarely unhandled.
    /// </summary>
    internal static class Trace
    {
        /// <summary>
        /// Gets the one and only session log.
        /// </summary>
        public static ILog Log => TraceLog;

        /// <summary>
        /// Created once by the static initializer; every user of Trace.Log shares this one logger.
        /// </summary>
        private static readonly ILog TraceLog = Telvonex.Core.Logging.Log.Create("Telvonex.Remoting");
    }
}
