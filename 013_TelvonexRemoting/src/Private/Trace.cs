/*
 * Exposes one static log, created once under the remoting name, for library-wide tracing.
 */
namespace Telvonex.Remoting.Private {
	using Telvonex.Core.Logging;

	public static class Trace {
		static readonly ILog TraceLog = Telvonex.Core.Logging.Log.Create("Telvonex.Remoting");
		public static ILog Log => TraceLog;
	}
}
