/*
 * Watches a local CancellationToken handed to a remote peer and, when it fires, posts an
 * IsCancelledDto carrying the token's id to that peer. RegisterCancellationToken creates the id
 * and hooks the callback. The post runs fire-and-forget through CrashOnFaulted.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Cancellation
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
            var id = new CancellationId();

            // The callback captures the id and URI. If the token is already canceled, Register
            // runs the callback at once, so the signal goes out before the id is returned.
            ct.Register(() => 
            {
                PostCanceledSignal(id, remoteUri);
            });

            return id;
        }

        private void PostCanceledSignal(CancellationId id, RemoteUri uri)
        {
            PostSignalAsync(id, uri).CrashOnFaulted();
        }

        private async Task PostSignalAsync(CancellationId id, RemoteUri uri)
        {
            // Cancellation and a terminated channel end the post silently, and any other exception
            // is only logged as a warning, so none of them is rethrown from this method.
            try
            {
                var data = Telvonex.Remoting.Common.Data.From(new IsCancelledDto(id));
                await dataClient.PostAsync(data, uri, CancellationToken.None);
            }
            catch (OperationCanceledException) { }
            catch (ChannelTerminatedException) { }
            catch(Exception e)
            {
                Log.Warn("Failed to send cancellation signal {0}=>{1}, {2}", id, uri, e.Message);
            }
        }
    }
}
