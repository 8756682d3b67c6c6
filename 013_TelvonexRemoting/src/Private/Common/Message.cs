/*
 * Holds one decoded inbound message as produced by the packet deserializer and handed to the
 * message receiver. It has slots for a method request, a data request, data, a response, and a
 * mobile result or error.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
{
    internal class Message
    {
        public Message(MethodRequest request, DataRequest dataRequest, Data data, Response response, MobileResponse mobileResponse, MobileError mobileError)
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
        public Data Data { get; private set; }
        public Response Response { get; private set; }

        public MobileResponse Result { get; private set; }
        /// <summary>
        /// Unlike the other properties, Error can be replaced after construction.
        /// </summary>
        public MobileError Error { get; set; }
    }
}
