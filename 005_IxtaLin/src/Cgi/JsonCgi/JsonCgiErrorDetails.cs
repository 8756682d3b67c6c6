/*
 * Wraps the numeric sub-code that refines a JSON CGI error.
 */
namespace IxtaLin.Cgi.JsonCgi
{
    internal class JsonCgiErrorDetails
    {
        public JsonCgiErrorDetails(int subCode)
        {
            SubCode = subCode;
        }

        public int SubCode { get; }
    }
}
