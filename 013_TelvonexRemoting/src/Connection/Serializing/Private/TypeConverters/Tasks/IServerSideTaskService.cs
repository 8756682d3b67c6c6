/*
 * Posts a TaskDto result for a TaskId to a RemoteUri.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Tasks
{
	internal interface IServerSideTaskService
	{
		void PostTaskResult(TaskId id, TaskDto taskDto, RemoteUri remoteUri);
	}
}
