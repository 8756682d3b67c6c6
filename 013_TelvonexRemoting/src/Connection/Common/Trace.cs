/*
 * Exposes one shared logger, created under the name "Telvonex.Remoting", for remoting trace
 * output.
 */
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.Common
{
	internal static class Trace
	{
        private static readonly ILog TraceLog = Telvonex.Core.Logging.Log.Create("Telvonex.Remoting");
		public static ILog Log => TraceLog;
	}
}
