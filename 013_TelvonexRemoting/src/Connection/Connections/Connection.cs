/*
 * Wraps a pipe with the identity, addressing and liveness data of one connection, and turns its
 * failures into a single fault callback. Each packet read or write goes through the pipe and, on
 * success, updates the matching read or write alive stamp. On any failure other than cancellation
 * it passes a CommunicationException to onFaulted before rethrowing. The keep-alive checker and
 * packet reader watch those stamps and the CT token, which Dispose cancels before closing the
 * pipe.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Protocols;
namespace Telvonex.Remoting.Connection.Connections
{
  internal class Connection : IDisposable
  {
    private static readonly string CurrentUser = "<current>";
    private static readonly string NoUser = "<none>";
    private readonly IPipe pipe;
    private readonly Action<Connection, Exception> onFaulted;
    private readonly string userName;
    private readonly CancellationTokenSource cts = new CancellationTokenSource();
    private bool isDisposed;
    /// <summary>
    /// Both stamps start at construction time, so a new connection counts as just active and is not
    /// judged idle before any traffic.
    /// </summary>
    private readonly Volatile<Timestamp> writeAlive = new Volatile<Timestamp>(Timestamp.Now());
    private readonly Volatile<Timestamp> readAlive = new Volatile<Timestamp>(Timestamp.Now());

    public Connection(PipeId pipeId, Id sessionId, Id localId, Id remoteId, RemoteUri remoteUri, IPipe pipe, ConnectionType connectionType, Action<Connection, Exception> onFaulted)
    {
      this.pipe = pipe;
      this.onFaulted = onFaulted;
      PipeId = pipeId;
      ConnectionUri = new RemoteUri(PipeId, null);
      LocalId = localId;
      RemoteId = remoteId;
      LocalUri = pipe.LocalUri;;
      RemoteUri = remoteUri;
      // The context is built once here, so it holds the remote identity and certificate the pipe
      // reports at construction time.
      Context = new ConnectionContext(LocalId, RemoteId, pipe.LocalUri, RemoteUri, pipe.RemoteHost, pipeId, ConnectionUri, sessionId, RemoteIdentity, RemoteCertificate, connectionType);
      // This runs after RemoteUri is assigned, because GetUserName reads it.
      userName = GetUserName();
    }

    public PipeId PipeId { get; private set; }
    public RemoteUri ConnectionUri { get; private set; }
    public Id LocalId { get; private set; }
    public Id RemoteId { get; private set; }
    public Uri LocalUri { get; private set; }
    public RemoteUri RemoteUri { get; private set; }
    public IIdentity RemoteIdentity { get { return pipe.RemoteIdentity; } }
    public X509Certificate2 RemoteCertificate { get { return pipe.RemoteCertificate; } }
    public CancellationToken CT { get { return cts.Token; } }
    public Timestamp WriteAlive { get { return writeAlive; } set { writeAlive.Set(value); } }
    public Timestamp ReadAlive { get { return readAlive; } set { readAlive.Set(value); } }
    public ConnectionContext Context { get; private set; }

    public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
    {
      try
      {
        await pipe.WritePacketAsync(packet, ct);
        // Only a completed write moves the write stamp; a failed or canceled write leaves the old
        // time in place.
        writeAlive.Set(Timestamp.Now());
      }
      catch (OperationCanceledException)
      {
        // Cancellation is logged and rethrown without calling onFaulted, so canceling a write does
        // not fault the connection.
        Log.Debug("Write packet canceled {0}", this);
        throw;
      }
      catch (CommunicationException e)
      {
        // Communication errors from the pipe reach onFaulted unchanged.
        Log.Debug("Communication error on {0}, {1}", this, e.Message);
        onFaulted(this, e);
        throw;
      }
      catch (Exception e)
      {
        Log.Debug("Exception on {0}, {1}", this, e.Message);
        // Any other exception is wrapped in a CommunicationException naming the remote URI, so
        // callers see one exception type for write failures.
        var communicationException = new CommunicationException("Failed " + RemoteUri?.ToString(), e);
        onFaulted(this, new CommunicationException("Failed " + RemoteUri?.ToString(), e));
        throw communicationException;
      }
    }

    public async Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
    {
      try
      {
        await pipe.WriteErrorPacketAsync(packet, description, ct);
        writeAlive.Set(Timestamp.Now());
      }
      catch (OperationCanceledException)
      {
        Log.Debug("Write packet canceled {0}", this);
        throw;
      }
      catch (CommunicationException e)
      {
        Log.Debug("Communication error on {0}, {1}", this, e.Message);
        onFaulted(this, e);
        throw;
      }
      catch (Exception e)
      {
        Log.Debug("Exception on {0}, {1}", this, e.Message);
        var communicationException = new CommunicationException("Failed " + RemoteUri?.ToString(), e);
        onFaulted(this, new CommunicationException("Failed " + RemoteUri?.ToString(), e));
        throw communicationException;
      }
    }

    public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
    {
      try
      {
        byte[] p = await pipe.ReadPacketAsync(ct);
        readAlive.Set(Timestamp.Now());
        return p;
      }
      catch (OperationCanceledException)
      {
        // A canceled read is rethrown without logging or faulting; the packet reader loop treats
        // it as a normal stop.
        throw;
      }
      catch (CommunicationException e)
      {
        Log.Debug("Communication error on {0}, {1}", this, e.Message);
        onFaulted(this, e);
        throw;
      }
      catch (Exception e)
      {
        Log.Debug("Exception on {0}, {1}", this, e.Message);
        var communicationException = new CommunicationException("Failed " + RemoteUri?.ToString(), e);
        onFaulted(this, communicationException);
        throw communicationException;
      }
    }

    public void CloseWrite()
    {
      try
      {
        // Failures while closing the write side are logged as warnings and swallowed, so the
        // caller carries on.
        pipe.CloseWrite();
      }
      catch (Exception e)
      {
        Log.Warn("Error while closing write {0}, {1}", this, e.Message);
      }
    }

    public void Close()
    {
      Dispose();
    }

    public void Dispose()
    {
      try
      {
        // The flag makes repeated Close or Dispose calls return at once.
        if (isDisposed) return;
        Log.Debug("Closing {0}", this);
        isDisposed = true;
        // Cancel comes before the pipe closes so that loops waiting on CT stop. Disposing cts
        // afterwards makes later reads of CT throw ObjectDisposedException, which those loops
        // catch.
        cts.Cancel();
        pipe.Close();
        cts.Dispose();
      }
      catch (Exception e)
      {
        Log.Warn("Error while disposing {0}, {1}", this, e.Message);
      }
    }

    public override string ToString()
    {
      string line = "<-";
      // The arrow is "->" when RemoteUri.Id equals Id.None and "<-" otherwise.
      if (RemoteUri.Id == Id.None) line = "->";
      return Format.Text("{0}{1}{2}, {3} {4}, '{5}' ({6})", LocalId, line, RemoteId, PipeId, RemoteUri, userName, pipe);
    }

    private string GetUserName()
    {
      if (RemoteUri.Id == Id.None)
      {
        if (RemoteUri.Credential == CredentialCache.DefaultNetworkCredentials) return CurrentUser;
        if (RemoteUri.Credential != null) return RemoteUri.Credential.UserName;
      }
      else
        if (RemoteIdentity != null) return RemoteIdentity.Name;
      return NoUser;
    }
  }
}
