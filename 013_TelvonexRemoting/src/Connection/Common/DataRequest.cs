/*
 * Pairs a data payload with the id of the request it belongs to; both are fixed at construction.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common
{
	internal class DataRequest
	{
		public DataRequest(Id id, Data data)
		{
			Id = id;
			Data = data;
		}

		public Id Id { get; private set; }

		public Data Data { get; private set; }
	}
}
