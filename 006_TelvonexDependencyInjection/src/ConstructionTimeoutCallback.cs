using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using System;
using Telvonex.Core.Extensions;
using Autofac.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.DependencyInjection.Private;

namespace Telvonex.DependencyInjection
{
    /// <summary>
    /// Reprsents the method that handles a callback for type construction that times out
    /// </summary>
    /// <param name="typeName"></param>
    /// <param name="elapsedTime"></param>
    public delegate void ConstructionTimeoutCallback(string typeName, TimeSpan elapsedTime);
}
