/*
 * Holds one remote method request: a request id, the service and method names, and a dictionary of
 * parameters keyed by name. The dictionary reference is stored as passed, so later changes the
 * caller makes to it show through Parameters.
 */
using System.Collections.Generic;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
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
