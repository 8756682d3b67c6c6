/*
 * Produces JSON request text from an API version, an operation and optional parameters.
 */
namespace IxtaLin.Cgi.JsonCgi
{
    internal interface IRequestBuilder
    {
        string GetJsonContent(string apiVersion, string operation, object parameters = null, bool sendInParams = true);
    }
}
