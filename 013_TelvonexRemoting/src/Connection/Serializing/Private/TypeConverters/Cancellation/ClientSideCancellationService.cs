/*
 * Forwards client-side cancellation to a remote endpoint. Each registered token gets a new
 * CancellationId, and when the token is canceled an IsCancelledDto carrying that id is posted to
 * the remote URI through the shared data client. Failures in posting are caught inside
 * PostSignalAsync, so they do not reach the code that canceled the token.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Cancellation
{
   [SingleInstance]
   internal class ClientSideCancellationService : IClientSideCancellationService
   {
      private readonly IDataClient dataClient;

      public ClientSideCancellationService(IDataClient dataClient)
      {
         this.dataClient = dataClient;
      }

      public CancellationId RegisterCancellationToken(CancellationToken ct, RemoteUri remoteUri)
      {
         var uid  = new CancellationId();
         // If the token is already canceled, Register runs the callback at once on this thread, so
         // the signal is posted before the id is returned.
         ct.Register(() => PostCanceledSignal(uid, remoteUri));
         return uid;
      }

      private void PostCanceledSignal(CancellationId id, RemoteUri uri)
      {
         // The task is not awaited but handed to FailOnFaulted, so the token's callback returns
         // without waiting for the post.
         PostSignalAsync(id, uri).FailOnFaulted();
      }

      private async Task PostSignalAsync(CancellationId id, RemoteUri uri)
      {
         try
         {
            var dto = new IsCancelledDto(id);
            var  data = Data.From(dto);
            await dataClient.PostAsync(data, uri);
         }
         catch (OperationCanceledException)
         {
            // Ignore
         }
         catch (ChannelTerminatedException)
         {
            // Ignore
         }
         catch (Exception e)
         {
            Log.Warn("Failed to send cancellation signal {0}=>{1}, {2}", id, uri, e.Message);
         }
      }
   }
}
