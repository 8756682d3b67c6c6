/*
 * Marks a channel interface with its NATS subject text; each read of Subject wraps the stored
 * string in a new Subject.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.Common
{
  using System;
  using AsyncApi;

  [AttributeUsage(AttributeTargets.Interface)]
  public class NatsSubjectAttribute : Attribute
  {
    private readonly string subject;

    internal Subject Subject => new Subject(subject);

    public NatsSubjectAttribute(string subject)
    {
      this.subject = subject;
    }
  }
}
