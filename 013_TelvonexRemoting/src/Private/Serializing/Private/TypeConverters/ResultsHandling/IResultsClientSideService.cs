/*
 * Registers a typed IResults instance under a ResultId for a remote URI.
 */
using Telvonex.Remoting.Common;
using Telvonex.Core;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling 
{
    interface IResultsClientSideService
    {
        void RegisterResults<T>(IResults<T> results, ResultId resultsId, RemoteUri remoteUri);
    }
}
