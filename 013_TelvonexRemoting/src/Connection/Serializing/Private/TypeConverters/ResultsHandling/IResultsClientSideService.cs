/*
 * Registers an IResults<T> of any element type under a ResultId for a RemoteUri.
 */
using Telvonex.Core;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
{
	internal interface IResultsClientSideService
	{
		void RegisterResults<T>(IResults<T> results, ResultId resultsId, RemoteUri remoteUri);
	}
}
