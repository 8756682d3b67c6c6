/*
 * Produces a server-side IResults<T> for a ResultId, given local and remote Ids.
 */
using Telvonex.Core;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
{
	internal interface IResultsServerSideService
	{
		IResults<T> GetServerSideResults<T>(ResultId resultsId, Id localId, Id remoteId);
	}
}
