/*
 * Reads an incoming request's parameters into a JsonNode asynchronously, working on the
 * IHttpRequest abstraction rather than on HttpContext.
 */
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Telvonex.Remoting.Common.Serialization;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Server.Private.FacadeCalls
{
    internal interface IFacadeRequestParameterParserService
    {
        Task<JsonNode> GetRequestParametersAsync(IHttpRequest httpRequest);
    }
}
