using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Tasks
{
	/// <summary>
	/// Sends the final state of a server-side task back over the connection the task was handed out
	/// on.
	/// </summary>
	[SingleInstance]
	internal class ServerSideTaskService : IServerSideTaskService
	{
		private readonly IDataClient dataClient;

		public ServerSideTaskService(IDataClient dataClient)
		{
			this.dataClient = dataClient;
		}

		public void PostTaskResult(TaskId id, TaskDto taskDto, RemoteUri remoteUri)
		{
			Log.Debug("Posting Task {0} with context {1}", id, remoteUri);
			// Fire and forget. PostAsync catches everything, so CrashOnFaulted only covers a
			// failure outside that catch.
			PostAsync(taskDto, remoteUri).CrashOnFaulted();
		}

		//NOTE Exceptions in post are not possible to catch, therefore all exceptions are caught.
		//     Failure to post are handled by clients and servers faulting/closing and closing pending tasks accordingly.
		private async Task PostAsync(TaskDto taskDto, RemoteUri remoteUri)
		{
			try
			{
				var data = Data.From(taskDto);
				await dataClient.PostAsync(data, remoteUri, CancellationToken.None);
			}
			catch (Exception e)
			{
				// A failed send is only logged. The client's pending task is failed later, when
				// the connection faults or closes.
				Log.Warn("Failed to send task result {0}=>{1}, {2}", taskDto.Id, remoteUri, e.Message);
			}
		}
	}
}
