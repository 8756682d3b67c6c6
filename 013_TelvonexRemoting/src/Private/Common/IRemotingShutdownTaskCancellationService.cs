/*
 * Extends the shutdown token provider with a CancelAllTasks operation.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;
using Microsoft.AspNetCore.Hosting;
using System.Collections.Concurrent;

namespace Telvonex.Remoting.Private.Common
{
    internal interface IRemotingShutdownTaskCancellationService : IRemotingShutdownTaskCancellationTokenProvider
    {
        void CancelAllTasks();
    }
}
