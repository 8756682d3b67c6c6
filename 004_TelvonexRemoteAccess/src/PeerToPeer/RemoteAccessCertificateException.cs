namespace Telvonex.RemoteAccess.PeerToPeer
{
  using System;
  using System.Runtime.Serialization;
  using System.Reflection;
  using Telvonex.RemoteAccess;

  /// <summary>
  /// Occurs when a remote access certificate error happens.
  /// </summary>
  [Serializable]
  [Obfuscation(Exclude = true)]
  public class RemoteAccessCertificateException : RemoteAccessException
  {
    /// <summary>This constructor is in place in case the need for the information
    /// arise, but it is not directly used within the base class or its
    /// derivatives</summary>
#pragma warning disable 1591
    protected RemoteAccessCertificateException(SerializationInfo info, StreamingContext context)
#pragma warning restore 1591
      : base(info, context)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RemoteAccessCertificateException"/> class.
    /// </summary>
    /// <param name="message">The error message</param>
    /// <param name="inner">The inner exception</param>
    public RemoteAccessCertificateException(string message = null, Exception inner = null)
      : base(message, inner)
    {
    }
  }
}
