/*
 * Bridges one accepted local TCP client to a remote device channel. It gets a command, either read
 * from the client's HTTP header or passed in, and takes the host name from it through the header
 * reader. It then opens a device connection through the connection service and pumps data both
 * ways. Header parsing and connection setup share a 30-second limit linked to the caller's token.
 * The data exchange uses only the caller's token. Parse, connect and transfer errors of type
 * RemoteAccessException, or cancellations, are logged and end the session by returning null or
 * closing the channel. Other non-fatal exceptions are logged and rethrown.
 */
namespace Telvonex.RemoteAccess.Proxy.Private
{
  using System;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;

  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.RemoteAccess.Connection;
  using Telvonex.RemoteAccess.Net;

  /// <inheritdoc />
  internal class ProxyConnection : IProxyConnection
  {
    /// <summary>
    /// Compared with the SocketException error code found two levels down by IsHardStreamClose.
    /// </summary>
    private const int ConnectionAbortedErrorCode = 10053;

    /// <summary>
    /// Covers reading the header and opening the device connection together, not the later data
    /// transfer.
    /// </summary>
    private static readonly TimeSpan ConnectDataTimeout = TimeSpan.FromSeconds(30);

    private readonly IConnectionService connectionService;

    private readonly IHttpHeaderReader httpHeaderReader;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProxyConnection"/> class.
    /// </summary>
    /// <param name="connectionService">The connection service.</param>
    /// <param name="httpHeaderReader">The HTTP header reader.</param>
    public ProxyConnection(IConnectionService connectionService, IHttpHeaderReader httpHeaderReader)
    {
      this.connectionService = connectionService;
      this.httpHeaderReader = httpHeaderReader;
    }

    /// <inheritdoc />
    public Task ProcessConnectionAsync(ITcpClient tcpClient, CancellationToken ct)
    {
      // A null command makes the connection read the command from the client's HTTP header.
      return this.ProcessConnectionAsync(tcpClient, null, ct);
    }

    /// <inheritdoc />
    public async Task ProcessConnectionAsync(ITcpClient tcpClient, string command, CancellationToken ct)
    {
      try
      {
        using (var clientStream = tcpClient.GetStream())
        {
          ICommunicationChannel deviceConnection = null;
          CommandData commandData;
          using (var connectCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
          {
            // Example: if the header has not arrived after 30 s, the connect token cancels,
            // GetCommandDataAsync returns null and the method returns.
            connectCts.CancelAfter(ConnectDataTimeout);
            var connectCt = connectCts.Token;

            if (command == null)
            {
              commandData = await this.GetCommandDataAsync(clientStream, connectCt).ConfigureAwait(false);
            }
            else
            {
              commandData = this.GetCommandData(command);
            }

            Log.Debug($"Connection from {tcpClient.LocalIpEndPoint} to {command}");

            // On a parse failure nothing is sent to the client; leaving the using block disposes
            // its stream.
            if (commandData == null)
            {
              return;
            }

            deviceConnection = await this.GetDeviceConnectionAsync(commandData.HostName, connectCt).ConfigureAwait(false);
          }

          // Null here means the connection service failed or was cancelled; the failure was
          // already logged.
          if (deviceConnection != null)
          {
            using (deviceConnection)
            {
              // A command read from the header has been consumed from the client stream, so it
              // must be forwarded to the device. A command supplied by the caller is not sent.
              var isSendCommand = command == null;
              await this.SendAndRecieveAsync(tcpClient, deviceConnection, clientStream, commandData.Command, isSendCommand, ct).ConfigureAwait(false);
            }
          }
        }
      }
      catch (Exception exception) when (exception.IsNotFatal())
      {
        Log.Warn($"Error {exception}");
        throw;
      }
    }

    /// <summary>
    /// Reader failures and cancellation both become null, so the caller has a single "give up"
    /// path.
    /// </summary>
    private async Task<CommandData> GetCommandDataAsync(IStreamWrapper clientStream, CancellationToken ct)
    {
      try
      {
        var command = await this.httpHeaderReader.GetCommandAsync(clientStream, ct).ConfigureAwait(false);
        return this.GetCommandData(command);
      }
      catch (RemoteAccessException e)
      {
        Log.Warn("Could not parse command or hostname from HTTP header. {0}", e.Message);
        Log.Debug(e);
        return null;
      }
      catch (OperationCanceledException e)
      {
        Log.Info("Operation canceled when parsing command or hostname from HTTP header");
        Log.Debug(e);
        return null;
      }
    }

    /// <summary>
    /// CommandData also rejects a null or whitespace command or host name.
    /// </summary>
    private CommandData GetCommandData(string command)
    {
      try
      {
        var hostName = this.httpHeaderReader.GetRemoteHost(command);
        return new CommandData(command, hostName);
      }
      catch (RemoteAccessException e)
      {
        Log.Warn("Could not parse command or host name from HTTP header. {0}", e.Message);
        Log.Debug(e);
        return null;
      }
    }

    /// <summary>
    /// Errors are turned into null here and never rethrown, so the caller only has to test for
    /// null.
    /// </summary>
    private async Task<ICommunicationChannel> GetDeviceConnectionAsync(string hostName, CancellationToken ct)
    {
      try
      {
        return await this.connectionService.GetDeviceConnectionAsync(hostName, ct).ConfigureAwait(false);
      }
      catch (RemoteAccessException e)
      {
        Log.Warn("Could not get a remote access device connection. {0}", e);
        return null;
      }
      catch (OperationCanceledException e)
      {
        Log.Info("Operation canceled when getting a remote access device connection");
        Log.Debug(e);
        return null;
      }
    }

    /// <summary>
    /// The device-to-client read starts before anything is sent, so the device's first bytes cannot
    /// be missed. The client-to-device copy starts after the command or port has been sent.
    /// </summary>
    private async Task SendAndRecieveAsync(ITcpClient tcpClient, ICommunicationChannel connection, IStreamWrapper clientStream, string command, bool isSendCommand, CancellationToken ct)
    {
      try
      {
        Log.Debug("Send request to: {0}, channel: {1}", command.Trim(), connection.GetHashCode());

        // ASCII encoding maps any non-ASCII character in the command to '?'.
        var sendCommand = Encoding.ASCII.GetBytes(command);

        // First start to recieve answer
        var recieveTask = connection.ReadToStreamAsync(tcpClient, clientStream, ct);

        // Server will send command when sendCommand is false.
        if (isSendCommand)
        {
          await connection.SendMessageAsync(sendCommand, ct).ConfigureAwait(false);
        }
        else if (command.StartsWith("CONNECT", StringComparison.Ordinal))
        {
          // For a CONNECT tunnel only the parsed port is sent to the device, not the command text.
          var port = this.httpHeaderReader.GetRemotePort(command);
          Log.Debug($"Sending port {port} for command: {command}");
          await connection.SendPortAsync(port, ct).ConfigureAwait(false);
        }

        // Start reading data from the client, this depends heavily on the command
        var sendTask = connection.WriteFromStreamAsync(clientStream, ct);

        // The device-to-client direction decides when the session ends.
        await recieveTask.ConfigureAwait(false);

        // Close the TCP connection so the client detects the end-of-file, just like an HTTP server would after an HTTP 1.0 response.
        // https://stackoverflow.com/questions/3128172/how-do-i-know-when-all-responses-have-been-received-on-a-telnet-socket#answer-3153868
        tcpClient.CloseWrite();
        // The client-to-device copy is awaited only after the write side is shut down; its errors
        // are handled by the catch clauses below.
        await sendTask.ConfigureAwait(false);

        Log.Debug("Received answer for: {0}, channel: {1}", command.Trim(), connection.GetHashCode());
      }
      catch (RemoteAccessEndOfStreamException)
      {
        // A normal end of stream is logged at debug level only, not as a warning.
        Log.Debug("Connection is closing");
        connection.Close();
      }
      catch (RemoteAccessException e)
      {
        // Aborted sockets are routine when either side hangs up, so they are logged at debug level
        // only.
        if (IsHardStreamClose(e))
        {
          Log.Debug("Hard write close for connection to {0}", command.Trim());
        }
        else
        {
          Log.Warn("An error occurred with the connection to {0}. {1}", command.Trim(), e.Message);
          Log.Debug(e);
        }

        connection.Close();
      }
      catch (OperationCanceledException e)
      {
        Log.Info("Operation cancelled when sending and recieving data between client and device");
        Log.Debug(e);
        connection.Close();
      }
    }

    private static bool IsHardStreamClose(RemoteAccessException e)
    {
      // True only when the SocketException sits exactly two InnerException levels down with code
      // 10053. At one level, or with any other code, it returns false.
      return e.InnerException?.InnerException is System.Net.Sockets.SocketException socketException && socketException.ErrorCode == ConnectionAbortedErrorCode;
    }

    /// <summary>
    /// An immutable pair, built only when both the command and the host name are non-blank.
    /// </summary>
    private class CommandData
    {
      public CommandData(string command, string hostName)
      {
        Parameter.RequiresNotNullOrWhiteSpace(command, nameof(command));
        Parameter.RequiresNotNullOrWhiteSpace(hostName, nameof(hostName));

        this.Command = command;
        this.HostName = hostName;
      }

      public string Command { get; private set; }

      public string HostName { get; private set; }
    }
  }
}
