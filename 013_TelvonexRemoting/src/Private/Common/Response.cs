using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// Represents a response that a client processes.
    /// </summary>
    internal class Response
    {
        /// <summary>
        /// Create a response based on the specified request and return value.
        /// </summary>
        public Response(Id requestId, object value)
        {
            // RequestId ties this value back to the request that produced it. Both properties are
            // assigned only here, so a Response stays unchanged after construction.
            RequestId = requestId;
            Value = value;
        }

        /// <summary>
        /// Id of the request this return value is a result of.
        /// </summary>
        public Id RequestId { get; private set; }

        /// <summary>
        /// The return value.
        /// </summary>
        public object Value { get; private set; }
    }
}
