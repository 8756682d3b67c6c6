/*
 * Immutable pair of a request Id and the Data it carries, held in Message as DataRequest.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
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
