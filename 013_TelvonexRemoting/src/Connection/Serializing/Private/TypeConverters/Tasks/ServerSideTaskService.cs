/*
 * Sends the outcome of a server-side task back to the connection it was received through as
 * pending. The post runs in the background, so PostTaskResult returns at once, and any send
 * failure is logged as a warning instead of thrown.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Tasks
{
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

         PostAsync(taskDto, remoteUri).RunningInBackground();
      }

      private async Task PostAsync(TaskDto taskDto, RemoteUri remoteUri)
      {
         try
         {
            // The DTO keeps the id sent earlier in the pending DTO, which lets the client match
            // the outcome to its proxy.
            var data = Data.From(taskDto);
            await dataClient.PostAsync(data, remoteUri);
         }
         catch (Exception e)
         {
            Log.Warn("Failed to send task result {0}=>{1}, {2}", taskDto.Id, remoteUri, e.Message);
         }
      }
   }
}
