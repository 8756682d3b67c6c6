/*
 * Turns an incoming packet into a Message. Ordinary connections hand the whole packet to the
 * serializer. Mobile sync GET and POST requests are instead rebuilt into a method call: the
 * service comes from the URI path and the method from the last segment with an Async suffix. The
 * HTTP verb is checked against the method's IHttpMethodProvider attributes, and named arguments
 * from the query string and body are ordered by the method signature and recast to its parameter
 * types. A failure on the mobile path is logged, passed through the exception interceptor, sent
 * back to the connection in the background and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Plugins;
using Newtonsoft.Json.Linq;

namespace Telvonex.Remoting.Connection.Serializing.Private
{
    internal class MessagePacketDeserializer : IMessagePacketDeserializer
    {
        /// <summary>
        /// Only used on the mobile error path; the Lazy resolves it on first access.
        /// </summary>
        private readonly Lazy<IDataClient> dataClient;
        private readonly ISerializer serializer;
        private readonly Lazy<IServiceTypeInformation> serviceTypeInformation;
        private readonly Lazy<IExceptionInterceptor> exceptionInterceptor;

        public MessagePacketDeserializer(Lazy<IDataClient> dataClient, ISerializer serializer, Lazy<IServiceTypeInformation> serviceTypeInformation, Lazy<IExceptionInterceptor>exceptionInterceptor)
        {
            this.dataClient = dataClient;
            this.serializer = serializer;
            this.serviceTypeInformation = serviceTypeInformation;
            this.exceptionInterceptor = exceptionInterceptor;
        }

        public Message Deserialize(byte[] packet, DataContext context)
        {
            if (context.ConnectionType == ConnectionType.MobileSyncPost || context.ConnectionType == ConnectionType.MobileSyncGet)
                return DeserializeMobileRequestMessage(packet, context);

            return (Message) serializer.Deserialize(typeof (Message), packet, context);
        }

        private Message DeserializeMobileRequestMessage(byte[] packet, DataContext context)
        {
            try
            {
                var serviceType = GetServiceType(context);
                var methodInfo = GetMethodInfo(context, serviceType);

                // Methods with no IHttpMethodProvider attribute are rejected for both verbs, so a
                // service method must declare its verbs to be callable from mobile requests.
                if (IsHttpRequestMethodNotSupported(context, methodInfo))
                {
                    string mappedMethod = context.ConnectionType == ConnectionType.MobileSyncGet ? "GET" : "POST";
                    throw new ActionNotSupportedException( $"Invalid http method ({mappedMethod}) used for calling {methodInfo.Name.Replace("Async", "")}");
                }

                var parameters = GetParameters(packet, context, methodInfo);
                var methodCall = new MethodCall(new CallId(), methodInfo, parameters);
                // The rebuilt message carries only the request, built on a null Id. Its other
                // constructor arguments are null.
                return new Message(new MethodRequest(new Id(null), methodCall), null, null, null, null, null);
            }
            catch(Exception exception)
            {
                Log.Error("Exception {0}", exception);
                // The intercepted exception is the one sent to the client, but the bare throw
                // below rethrows the exception originally caught.
                exception = exceptionInterceptor.Value.Intercept(exception);
                // Not awaited: the send runs in the background while the exception propagates at
                // once. SendErrorAsync logs its own failures because no caller observes them.
                SendErrorAsync(exception, context).RunningInBackground();
                throw;
            }
        }

        private bool IsHttpRequestMethodNotSupported(DataContext context, MethodInfo methodInfo)
        {
            var supportedHttpMethods = GetSupportedHttpMethods(methodInfo);

            if (!supportedHttpMethods.Any())
                return true;

            if (context.ConnectionType == ConnectionType.MobileSyncGet)
                return !supportedHttpMethods.Contains("GET");

            if (context.ConnectionType == ConnectionType.MobileSyncPost)
                return !supportedHttpMethods.Contains("POST");

            return false;
        }

        private object[] GetParameters(byte[] packet, DataContext context, MethodInfo methodInfo)
        {
            var namedParameters = GetNamedParameters(packet, context);
            var parameters = GetParameters(methodInfo, namedParameters);

            RecastParameters(methodInfo, parameters, context);
            return parameters;
        }

        private static MethodInfo GetMethodInfo(DataContext context, Type serviceType)
        {
            var methodName = GetMethodName(context);
            // The lookup is by name only. Type.GetMethod throws AmbiguousMatchException when the
            // service has overloads of that name, and that exception then goes through the catch
            // in DeserializeMobileRequestMessage.
            var methodInfo = serviceType.GetMethod(methodName);
            if (methodInfo == null)
                throw new ActionNotSupportedException("Unknown method: " + methodName);

            return methodInfo;
        }

        private Type GetServiceType(DataContext context)
        {
            var serviceName = GetServiceName(context);
            var serviceType = serviceTypeInformation.Value.TryGetServiceType(serviceName);
            if (serviceType == null)
                throw new ActionNotSupportedException("Unknown service: " + serviceName);

            return serviceType;
        }

        private async Task SendErrorAsync(Exception exception, DataContext context)
        {
            try
            {
                await dataClient.Value.SendErrorAsync(exception, context.ConnectionUri, CancellationToken.None);
            }
            catch(Exception e)
            {
                Log.Error("Failed to send exception to {0},\nException to send {1},\nException while sending", context.ConnectionUri, exception, e );
            }
        }

        private IDictionary<string, object> GetNamedParameters(byte[] packet, DataContext context)
        {
            var namedParameters = new Dictionary<string, object>();
            // Sources are applied in this order, and each overwrites same-named entries from the
            // one before. Body values therefore win over JSON query values, which win over plain
            // query values.
            AddCgiParameters(namedParameters, context);
            AddJsonParameters(namedParameters, context);
            AddBodyParameters(namedParameters, packet, context);
            return namedParameters;
        }

        private void AddCgiParameters(IDictionary<string, object> namedParameters, DataContext context)
        {
            var parsedParameters = HttpUtility.ParseQueryString(context.LocalUri.Query);
            foreach (var parameter in parsedParameters.AllKeys)
            {
                // ParseQueryString collects query parts without '=' under a null key;
                // AddJsonParameters reads those.
                if (parameter == null) continue;
                var value = parsedParameters[parameter];
                // Each value is kept as raw JSON and typed later by RecastParameters. For example,
                // ?count=5 stores the raw token 5 under count.
                namedParameters[parameter] = serializer.Deserialize(typeof (JRaw), value, context);
            }
        }

        private void AddJsonParameters(IDictionary<string, object> namedParameters, DataContext context)
        {
            // The null key selects the query parts that had no '=', for example the whole of
            // ?{"id":3}. That text is read as a JSON object of names to raw values.
            const string jsonParametersKey = null;
            var parsedParameters = HttpUtility.ParseQueryString(context.LocalUri.Query);
            var jsonParameters = parsedParameters[jsonParametersKey];
            if (jsonParameters != null)
            {
                var parameters = (IDictionary<string, JRaw>)serializer.Deserialize(typeof (IDictionary<string, JRaw>), jsonParameters, context);
                if (parameters != null)
                {
                    foreach (var parameter in parameters)
                    {
                        namedParameters[parameter.Key] = parameter.Value;
                    }
                }
            }
        }

        private void AddBodyParameters(IDictionary<string, object> namedParameters, byte[] packet, DataContext context)
        {
            // The body is read as a JSON object of names to raw values; a null result adds
            // nothing.
            var parameters = (IDictionary<string, JRaw>)serializer.Deserialize(typeof (IDictionary<string, JRaw>), packet, context);
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    namedParameters[parameter.Key] = parameter.Value;
                }
            }
        }

        private static object[] GetParameters(MethodInfo methodInfo, IDictionary<string, object> pairs)
        {
            var parameterNames = methodInfo.GetParameters().Select(p => p.Name).ToList();
            foreach (var name in pairs.Keys)
            {
                // Every supplied name must match a parameter of the method. List.Contains compares
                // the names case-sensitively.
                if (!parameterNames.Contains(name))
                    throw new ActionNotSupportedException("Unknown parameter: " + name);
            }

            var orderedParameters = new object[parameterNames.Count];
            for (int i = 0; i < orderedParameters.Length; i++)
            {
                object value;
                // Parameters with no supplied value stay null in the array handed to
                // RecastObjectArray.
                pairs.TryGetValue(parameterNames[i], out value);
                orderedParameters[i] = value;
            }

            return orderedParameters;
        }

        private static string GetServiceName(DataContext context)
        {
            // For "/Orders/Get" the last slash is at 7, so the name is "Orders". For "/a/b/Get"
            // the name is "a/b". The segment fallback runs only when the last slash is at 0 or 1.
            var serviceEndIndex = context.LocalUri.AbsolutePath.LastIndexOf("/", StringComparison.Ordinal);
            if (serviceEndIndex > 1)
                return context.LocalUri.AbsolutePath.Substring(1, serviceEndIndex - 1);

            var segments = context.LocalUri.Segments;
            // Takes the second-to-last segment and drops its trailing '/'. Uri.Segments keeps that
            // slash on every segment but the last.
            var serviceName = segments[segments.Length - 2];
            return serviceName.Substring(0, serviceName.Length - 1);
        }

        private static string GetMethodName(DataContext context)
        {
            var segments = context.LocalUri.Segments;
            var methodName = segments[segments.Length - 1];

            // For example, "GetItems" becomes "GetItemsAsync", while a name already ending in
            // Async is used as is. The check is case-sensitive.
            if (!methodName.EndsWith("Async", StringComparison.InvariantCulture))
                methodName += "Async";

            return methodName;
        }

        private void RecastParameters(MethodInfo methodInfo, object[] parameters, DataContext context)
        {
            var types = GetParameterTypes(methodInfo);
            // The same array is returned afterwards, so any conversion here happens in place,
            // matched by position.
            serializer.RecastObjectArray(types, parameters, context);
        }

        private static Type[] GetParameterTypes(MethodInfo methodInfo)
        {
            return methodInfo.GetParameters().Select(p => p.ParameterType).ToArray();
        }

        private IList<string> GetSupportedHttpMethods(MethodInfo methodInfo)
        {
            var methods = new List<string>();
            var attributes = methodInfo.GetCustomAttributes(false);
            // With no attributes at all, the empty list makes IsHttpRequestMethodNotSupported
            // reject the method.
            if (attributes.Length < 1)
                return methods;

            foreach (var attribute in attributes.OfType<IHttpMethodProvider>())
            {
                // Attributes are read with inherit false, so verbs declared only on an overridden
                // base method are not seen.
                methods.AddRange(attribute.HttpMethods.Select(a => a.Method));
            }

            return methods;
        }
    }
}
