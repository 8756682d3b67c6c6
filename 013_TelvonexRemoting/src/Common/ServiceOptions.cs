/*
 * Carries the settings for hosting one service: address, implementing type, instance factory,
 * certificate, listener authentication schemes, an async per-request identity resolver and a
 * request-response flag. The type and factory are fixed by the constructor; all other settings can
 * be changed later.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Common
{
    public class ServiceOptions
    {
        public Uri Uri { get; set; }
        public Type ServiceType { get; }
        public Func<object> InstanceProvider { get; }
        public X509Certificate2 Certificate { get; set; }
        public AuthenticationSchemes AuthenticationSchemes { get; set; }
        public Func<HttpListenerContext, Task<IIdentity>> IdentityProvider { get; set; }
        public bool IsRequestResponse { get; set; }

        public ServiceOptions(Type serviceType, Func<object> instanceProvider)
        {
            ServiceType = serviceType;
            InstanceProvider = instanceProvider;
        }
    }
}
