/*
 * Immutable pair of a data string and a version; Version is nullable and may be null.
 */
namespace Telvonex.Web.Data
{
    public class RemoteData
    {
        public RemoteData(string data, long? version)
        {
            Data = data;
            Version = version;
        }


        public string Data { get; private set; }

        public long? Version { get; private set; }
    }
}
