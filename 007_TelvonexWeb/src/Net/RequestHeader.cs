/*
 * Name and value of one HTTP request header. NotificationsService uses it for User-Agent.
 */
using JetBrains.Annotations;

namespace Telvonex.Web.Net
{
    [UsedImplicitly]
    internal class RequestHeader
    {
        public RequestHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
