using Telvonex.Remoting.Plugins;
using System;

namespace Telvonex.Remoting.Private.Common
{
    class DefaultExceptionInterceptor : IExceptionInterceptor
    {
        public Exception Intercept(Exception exception) => exception;
    }
}
