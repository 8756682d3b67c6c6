/*
 * Exposes one parameterless Log call for results-handling logging.
 */
namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
{
	internal interface IResultsLogThrottler
	{
		void Log();
	}
}
