using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// A facade method callable with GET (and only with GET unless HttpPost is also given).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class HttpGetAttribute : Attribute, IHttpMethodProvider
    {
        public IEnumerable<HttpMethod> HttpMethods => new[] { HttpMethod.Get };
    }

    /// <summary>
    /// A facade method callable with POST.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class HttpPostAttribute : Attribute, IHttpMethodProvider
    {
        public IEnumerable<HttpMethod> HttpMethods => new[] { HttpMethod.Post };
    }

    /// <summary>
    /// A GET that is served only while DevelopmentFeatures.AllowInsecureGetRequests is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class InsecureHttpGetAttribute : Attribute, IHttpMethodProvider
    {
        public IEnumerable<HttpMethod> HttpMethods => new[] { HttpMethod.Get };
    }
}
