/*
 * Bundles every payload kind a connection message can carry: method request, data request, raw
 * data, response, and the mobile result and error. The constructor takes all of them, and only
 * Error can be replaced afterwards.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common
{
	internal class Message
	{
		public Message(MethodRequest request, DataRequest dataRequest, Telvonex.Remoting.Common.Data data, Response response, MobileResponse mobileResponse, MobileError mobileError)
		{
			Request = request;
			DataRequest = dataRequest;
			Data = data;
			Response = response;
			Result = mobileResponse;
			Error = mobileError;
		}

		public MethodRequest Request { get; private set; }

		public DataRequest DataRequest { get; private set; }

		public Telvonex.Remoting.Common.Data Data { get; private set; }

		public Response Response { get; private set; }

		public MobileResponse Result { get; private set; }

		public MobileError Error { get; set; }
	}
}
