/*
 * Sends a backup request to a device and reduces the outcome to true or false. BackupRequestAsync
 * opens a control channel for the serial number and then a data stream through that channel. It
 * passes the stream to SendBackupRequestAsync, which writes a four-byte request and then calls
 * ReadAcapResponseAsync to read and classify a two-byte reply. For the exception types these
 * methods catch, failures are logged with the serial number and return false instead of being
 * thrown.
 */
using System.Threading.Tasks;
using System.Threading;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;
using Telvonex.Core.Logging;
using System;

namespace Telvonex.RemoteAccess.Backup.Private
{
    internal class RemoteAccessBackupService : IRemoteAccessBackupService
    {
        /// <summary>
        /// The reply is always read as exactly two bytes: a byte compared with EmptyMessageLength,
        /// then a status id.
        /// </summary>
        private const int ExpectedResponseLength = 2;
        private const int SuccessResponseId = 0x08;
        private const int FailResponseId = 0x09;
        private const byte EmptyMessageLength = 0;
        private readonly IIceConnectionService iceConnectionService;
        /// <summary>
        /// Message id bytes that open the request; the two length bytes after them are filled with
        /// EmptyMessageLength.
        /// </summary>
        private readonly byte[] backupRequestId = { 0x00, 0x07 };

        /// <summary>
        /// Constructor for <see cref="RemoteAccessBackupService"/>.
        /// </summary>
        /// <param name="iceConnectionService">Entry point for sending messages to device.</param>
        public RemoteAccessBackupService(IIceConnectionService iceConnectionService)
        {
            this.iceConnectionService = iceConnectionService;
        }

        /// <summary>
        /// Sends a request to the a device with Remote Access ACAP installed to contact it users with the client credentials. 
        /// The users will receive an email from the device containing client credentials for restoring server.
        /// </summary>
        /// <param name="serialNumber">The device serial number.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Returns <see cref="true"/> if the Remote Access ACAP acknowledge, otherwise <see cref="false"/>.</returns>
        public async Task<bool> BackupRequestAsync(string serialNumber, CancellationToken ct)
        {
            // Built before the try, so an exception from this constructor reaches the caller
            // instead of becoming false.
            var serial = new DeviceSerialNumber(serialNumber);

            try
            {
                // Both resources are disposed when the request ends, whether it succeeds or fails:
                // the data stream first, then the control channel it was opened through.
                using (var controlChannel = await iceConnectionService.GetControlChannelAsync(serial, ct))
                using (var dataChannel = await controlChannel.ConnectDataChannelAsync(serial, ct))
                {
                    return await SendBackupRequestAsync(dataChannel, serialNumber, ct);
                }
            }
            catch (RemoteAccessException e)
            {
                // Only these three exception types become false; any other exception propagates to
                // the caller.
                Log.Warn("Failed to request ACAP backup. {0}. {1}", serialNumber, e);
            }
            catch (System.IO.IOException e)
            {
                Log.Warn("Failed to request ACAP backup. {0}. {1}", serialNumber, e);
            }
            catch (OperationCanceledException e)
            {
                Log.Warn("Failed to request ACAP backup. {0}. {1}", serialNumber, e);
            }

            // Reached only after one of the caught exceptions has been logged.
            return false;
        }

        private async Task<bool> SendBackupRequestAsync(IStreamWrapper communicationStream, string serialNumber, CancellationToken ct)
        {
            // Request layout: the two id bytes followed by a two-byte length of zero, giving
            // {0x00, 0x07, 0x00, 0x00} with no payload.
            var message = new []
            {
                backupRequestId[0],
                backupRequestId[1],
                EmptyMessageLength,
                EmptyMessageLength
            };

            try
            {
                // A RemoteAccessStreamException stops here with false; other exceptions go to the
                // handlers in BackupRequestAsync.
                await communicationStream.WriteAsync(message, 0, message.Length, ct);
            }
            catch (RemoteAccessStreamException e)
            {
                Log.Warn("Sending backup request failed. {0}. {1}", serialNumber, e);
                return false;
            }

            // The reply is read from the same stream right after the write, while both channels
            // are still open.
            return await ReadAcapResponseAsync(communicationStream, serialNumber, ct);
        }

        private static async Task<bool> ReadAcapResponseAsync(IStreamWrapper communicationStream, string serialNumber, CancellationToken ct)
        {
            var responseBuffer = new byte[ExpectedResponseLength];
            
            try
            {
                await communicationStream.ReadAsync(responseBuffer, 0, responseBuffer.Length, ct);
            }
            catch (RemoteAccessStreamException e)
            {
                Log.Warn("Reading response from backup request failed. {0}. {1}", serialNumber, e);
                return false;
            }

            // Example: a reply of {0x00, 0x08} counts as success and {0x00, 0x09} as an explicit
            // failure. Anything else, such as {0x01, 0x08}, falls through to the unknown-response
            // case.
            if (responseBuffer[0] == EmptyMessageLength && responseBuffer[1] == SuccessResponseId)
            {
                Log.Info("Remote access ACAP backup successfully created for. {0}", serialNumber);
                return true;
            }

            if (responseBuffer[0] == EmptyMessageLength && responseBuffer[1] == FailResponseId)
            {
                Log.Warn("Got response failed while requesting remote access ACAP backup. {0}", serialNumber);
                return false;
            }
       
            Log.Warn("Unknown remote access ACAP backup response. Could not create backup. {0}", serialNumber);
            return false;
        }
    }
}
