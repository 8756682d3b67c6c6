/*
 * Pairs the data of a JSON CGI call with its error.
 */
namespace IxtaLin.Cgi.JsonCgi
{
    internal class JsonCgiResult<T>
    {
        public JsonCgiResult(T data, JsonCgiError error)
        {
            Data = data;
            Error = error;
        }

        public T Data { get; }
        
        public JsonCgiError Error { get; }
        
        /// <summary>
        /// True whenever an error object is present, whatever Data holds.
        /// </summary>
        public bool HasError => Error != null;
    }
}
