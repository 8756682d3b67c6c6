/*
 * Gets a server-side IResults for a ResultId, given a local ID and a remote ID.
 */
using Telvonex.Remoting.Common;
using Telvonex.Core;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling 
{
    interface IResultsServerSideService
    {
        IResults<T> GetServerSideResults<T>(ResultId resultsId, Id localId, Id remoteId);
    }
}
