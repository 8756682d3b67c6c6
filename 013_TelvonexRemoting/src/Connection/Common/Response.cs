/*
 * Holds a reply value with the id of the request it answers; both are fixed at construction.
 */
namespace Telvonex.Remoting.Connection.Common
{
	using Telvonex.Remoting.Common;

	internal class Response
	{
		public Response(Id requestId, object value)
		{
			RequestId = requestId;
			Value = value;
		}

		public Id RequestId { get; private set; }

		public object Value { get; private set; }
	}
}
