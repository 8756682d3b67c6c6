/*
 * Describes one remote method call: a request id, the service and method names, and parameter
 * values keyed by name. The constructor stores the dictionary reference as given, without copying
 * it.
 */
using System.Collections.Generic;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.Serializing.Dtos
{
    internal class MethodRequestDto
    {
        public MethodRequestDto(string id, string service, string method, IDictionary<string, object> parameters)
        {
            Id = id;
            Service = service;
            Method = method;
            Parameters = parameters;
        }

        public string Id { get; private set; }
        public string Service { get; private set; }
        public string Method { get; private set; }

        public IDictionary<string, object> Parameters { get; private set; }
    }
}
