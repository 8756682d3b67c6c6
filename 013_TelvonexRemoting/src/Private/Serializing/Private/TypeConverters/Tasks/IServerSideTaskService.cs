/*
 * Posts a task's result, as a TaskDto, for a TaskId to a remote URI.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Tasks
{
    interface IServerSideTaskService
    {
        void PostTaskResult(TaskId id, TaskDto taskDto, RemoteUri remoteUri);
    }
}
