/*
 * A disposable server control channel that exposes its allocation result and a Start method.
 */
using Telvonex.RemoteAccess.Turn;
using System;

namespace Telvonex.RemoteAccess.ServerSide.Private
{
    internal interface IServerControlChannel : IDisposable
    {
        AllocationResult AllocationResult { get; }

        void Start();
    }
}
