/*
 * Converts objects to JSON text and parses JSON into a typed object, reporting success with a
 * boolean.
 */
using Newtonsoft.Json;

namespace Telvonex.Web.Sites.Rest.Common.Serializer
{
    internal interface IJsonSerializer
    {
        string SerializeObject(object value);

        bool TryDeserializeObject<T>(string json, out T obj);
    }
}
