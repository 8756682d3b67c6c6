/*
 * Reads the parameters of a facade request into a JsonNode whose top-level keys are upper-cased.
 * GET requests take them from the query string. Each query key becomes a property whose value is
 * parsed as JSON where possible. If that yields nothing, the whole decoded query string is parsed
 * as a single JSON document. Other methods read the body as UTF-8 JSON. Upper-casing the keys lets
 * later lookups by parameter name ignore case.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common.Serialization;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Remoting.Server.Private.FacadeCalls;

internal class FacadeRequestParameterParserService : IFacadeRequestParameterParserService
{
    private readonly IJsonTypeSerializer jsonTypeSerializer;

    public FacadeRequestParameterParserService(IJsonTypeSerializer jsonTypeSerializer)
    {
        this.jsonTypeSerializer = jsonTypeSerializer;
    }

    [ItemCanBeNull]
    public async Task<JsonNode?> GetRequestParametersAsync(IHttpRequest httpRequest)
    {
        // Compared with ==, so only the exact string "GET" takes the query path.
        if (httpRequest.HttpMethod == HttpMethods.Get)
        {
            var requestParameters = GetRequestParametersFromQueryCollection(httpRequest.Query);
            if (requestParameters != null)
            {
                return requestParameters;
            }
            
            return GetRequestParametersFromQueryString(httpRequest.QueryString);
        }

        using var bodyStream = new StreamReader(httpRequest.Body, Encoding.UTF8);
        // Reading the body stops if the request is cancelled.
        var json = await bodyStream.ReadToEndAsync(httpRequest.RequestCancelled);
        // Only a top-level object has its keys upper-cased; nested objects keep their case, and
        // arrays or plain values pass through unchanged.
        return ConvertObjectKeysToUppercase((JsonNode?)jsonTypeSerializer.Deserialize(typeof(JsonNode), json));
    }

    [CanBeNull]
    private JsonObject? GetRequestParametersFromQueryCollection(IQueryCollection queryCollection)
    {
        if (queryCollection == null)
        {
            return null;
        }

        var jsonObject = new JsonObject();
        foreach (var key in queryCollection.Keys)
        {
            var value = (string?)queryCollection[key];
            // Empty values are skipped, so "?a=&b=1" gives only B.
            if (string.IsNullOrEmpty(value))
            {
                continue;
            }

            // A single-quoted value becomes a JSON string; for example, 'abc' becomes "abc".
            value = NormalizeSingleQuotedJsonString(value);
            try
            {
                var jsonNode = (JsonNode?)jsonTypeSerializer.Deserialize(typeof(JsonNode), value);
                // Values such as 42 or true become JSON numbers or booleans. A later key differing
                // only in case overwrites an earlier one.
                jsonObject[key.ToUpperInvariant()] = jsonNode;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Text that is not valid JSON, such as abc, is kept as a plain string.
                jsonObject[key.ToUpperInvariant()] = value;
            }
        }

        // Null when no usable key remains, which sends the caller to the whole-query parse. For
        // example, a query of a bare JSON object has one key with an empty value, so it is skipped
        // here.
        return jsonObject.Count > 0 ? jsonObject : null;
    }

    [CanBeNull]
    private JsonNode? GetRequestParametersFromQueryString(QueryString queryString)
    {
        if (!queryString.HasValue)
        {
            return null;
        }

        // Substring(1) drops the leading '?' before URL-decoding.
        var decodedQueryString = HttpUtility.UrlDecode(queryString.Value!.Substring(1), Encoding.UTF8);
        try
        {
            return ConvertObjectKeysToUppercase((JsonNode?)jsonTypeSerializer.Deserialize(typeof(JsonNode), decodedQueryString));
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // A query that is not JSON is logged and treated as no parameters, rather than failing
            // the request.
            Log.Warn($"Failed to parse query string as JSON: {e}");
            return null;
        }
    }

    private static JsonNode? ConvertObjectKeysToUppercase(JsonNode? input)
    {
        if (input is JsonObject inputObject)
        {
            var newObject = new JsonObject();
            try
            {
                foreach (var inputProperty in inputObject)
                {
                    var upperCaseKey = inputProperty.Key.ToUpperInvariant();
                    // Keys differing only in case keep the first value seen; for example,
                    // {"id":1,"ID":2} becomes {"ID":1}.
                    if (!newObject.ContainsKey(upperCaseKey))
                    {
                        // The value is deep-cloned because a JsonNode can belong to only one
                        // parent, and the original is still attached to the input object.
                        newObject.Add(upperCaseKey, inputProperty.Value?.DeepClone());
                    }
                }
            }
            catch (ArgumentException e)
            {
                throw new JsonException("The request parameters contain duplicate names", e);
            }

            return newObject;
        }

        return input;
    }

    private static string NormalizeSingleQuotedJsonString(string value)
    {
        var trimmedValue = value.Trim();
        // The value must have at least two characters, so a lone quote is returned unchanged. A
        // value that is not quoted is returned untrimmed.
        return trimmedValue.Length >= 2 && trimmedValue[0] == '\'' && trimmedValue[^1] == '\''
            ? "\"" + trimmedValue[1..^1] + "\""
            : value;
    }
} // class
