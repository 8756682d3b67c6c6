/*
 * Declares a single parameterless Log method, so callers pass no message or level.
 */
namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling 
{
    interface IResultsLogThrottler
    {
        void Log();
    }
}
