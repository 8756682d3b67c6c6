/*
 * Builds the argument array for invoking a reflected facade method from a JSON parameter object.
 * IResults<T> parameters get a ServerSideRemoteResults<T> whose posts are queued in one shared
 * AsyncEventWaiter. CancellationToken parameters get the call's token, and other parameters are
 * deserialized from the JSON property named after them in upper case. When any IResults<T>
 * parameter exists, the result is a StreamingResultsFacadeMethodCall carrying the waiter;
 * otherwise it is a DefaultFacadeMethodCall.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Telvonex.Core;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Serialization;
using Telvonex.Remoting.Server.Private.RemoteResults;

namespace Telvonex.Remoting.Server.Private.FacadeCalls;

internal class FacadeCallAnalyzer
{
    public static FacadeMethodCall GetFacadeMethodCall(MethodInfo method,
                                                       JsonNode? jsonParameters,
                                                       IJsonTypeSerializer jsonTypeSerializer,
                                                       CancellationToken methodCallCancellationToken)
    {
        AsyncEventWaiter<(string parameterName,object result)>? remoteResultEventWaiter = null;
        Dictionary<string, Type> remoteResultParameterTypes = new Dictionary<string,Type>();

        var methodParameters = method.GetParameters();
        var parameters = new object?[methodParameters.Length];
        for (var index = 0; index < methodParameters.Length; index++)
        {
            var methodParameter = methodParameters[index];
            var parameterType = methodParameter.ParameterType;
            // First generic argument of the parameter type, or null for non-generic types. For
            // example, List<int> gives int, fails the IResults check below and falls through to
            // deserialization.
            var hasResultType = parameterType.GetGenericArguments().FirstOrDefault();
            if (hasResultType != null)
            {
                var resultParameterType = typeof(IResults<>).MakeGenericType(hasResultType);
                if (parameterType == resultParameterType)
                {
                    // One waiter is shared by all IResults parameters of the method, so their
                    // events interleave in one queue, each tagged with its parameter name.
                    remoteResultEventWaiter ??= new AsyncEventWaiter<(string parameterName,object result)>();
                    // Records the element type per parameter name; for example, IResults<OrderDto>
                    // maps its name to OrderDto.
                    remoteResultParameterTypes[methodParameter.Name!] = parameterType.GetGenericArguments().First();
                    // Each posted value is sent as an event with IsLastEvent false, paired with
                    // this parameter's name.
                    parameters[index]
                        = Activator.CreateInstance(typeof(ServerSideRemoteResults<>).MakeGenericType(hasResultType),
                                                   new Action<object?>((dto) =>
                                                                           remoteResultEventWaiter.Send(new RemoteResultEvent<(string parameterName, object result)>((methodParameter.Name!, dto!), false))),
                                                   remoteResultEventWaiter);
                    continue;
                }
            }

            if (parameterType == typeof(CancellationToken))
            {
                // The token comes from the caller and is never read from JSON.
                parameters[index] = methodCallCancellationToken;
            }
            else
            {
                var jsonNode = GetParameterOrNull(jsonParameters, methodParameter.Name!);
                try
                {
                    parameters[index] = Deserialize(jsonNode, jsonTypeSerializer.SerializerOptions, parameterType);
                }
                catch (Exception e) when (e is NotSupportedException or InvalidOperationException)
                {
                    // Only NotSupportedException and InvalidOperationException are wrapped here
                    // with the parameter name. A JsonException from the deserializer propagates as
                    // it is.
                    throw new JsonException(message: $"Failed to deserialize parameter '{methodParameter.Name}' of type '{parameterType}'", innerException: e);
                }
            }
        }
      
        if (remoteResultEventWaiter != null)
        {
            return new StreamingResultsFacadeMethodCall(method, parameters, remoteResultEventWaiter, remoteResultParameterTypes);
        }
        else
        {
            return new DefaultFacadeMethodCall(method, parameters);
        }
    }

    private static JsonNode? GetParameterOrNull(JsonNode? jsonParameters, string parameterName)
    {
        if (jsonParameters == null)
        {
            // With no parameters object at all, every remaining parameter gets its default value.
            return null;
        }

        if (jsonParameters is not JsonObject jsonObject)
        {
            throw new JsonException($"Expected the request parameters to be a JSON object but got '{jsonParameters.GetValueKind()}'");
        }

        // The lookup uses the upper-cased name, matching the upper-cased keys produced by
        // FacadeRequestParameterParserService. For example, parameter "orderId" is read from key
        // "ORDERID".
        var jsonNode = jsonObject[parameterName.ToUpperInvariant()];
        return jsonNode;
    }

    private static object? Deserialize(JsonNode? jsonNode, JsonSerializerOptions jsonSerializerOptions, Type type)
    {
        if (jsonNode != null)
        {
            return jsonNode.Deserialize(type, jsonSerializerOptions);
        }
        else
        {
            // A missing value becomes a default instance for non-nullable value types (for example
            // 0 for int), and null for reference types and Nullable<T>.
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null
                ? Activator.CreateInstance(type)
                : null;
        }
    }
} // class
