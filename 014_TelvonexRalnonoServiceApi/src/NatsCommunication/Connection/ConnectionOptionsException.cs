/*
 * Exception for connection option failures; as an AsyncApiException subtype, handlers catching
 * that base type also catch it.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection
{
  using System;
  using AsyncApi.Exceptions;

  public class ConnectionOptionsException : AsyncApiException
  {
    public ConnectionOptionsException(string message) : base(message)
    {
    }

    public ConnectionOptionsException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
