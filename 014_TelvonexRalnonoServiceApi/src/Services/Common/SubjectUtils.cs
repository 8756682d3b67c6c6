/*
 * Looks up a channel type's subject from its NatsSubjectAttribute and joins subject segments with
 * dots.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.Common
{
  using System;
  using System.Reflection;
  using AsyncApi;
  using AsyncApi.Channel;

  internal static class SubjectUtils
  {
    public static Subject GetSubject<TChannel>() where TChannel : IChannel
    {
      var attribute = typeof(TChannel).GetCustomAttribute<NatsSubjectAttribute>();

      if (attribute == null)
      {
        // The message names the channel through ChannelTypeHelper's display string, so the failure
        // identifies which channel interface lacks the attribute.
        throw new InvalidOperationException(
          "NatsSubjectAttribute is missing on " + ChannelTypeHelper
                                                  .GetDisplayStringForChannelType<TChannel>()
        );
      }

      return attribute.Subject;
    }

    /// <summary>
    /// Joins the segments into a hierarchical NATS subject, e.g. "a.b.c".
    /// </summary>
    public static string BuildSubjectHierarchy(string[] segments)
    {
      // An empty array yields an empty string, and a single segment is returned unchanged.
      return string.Join(".", segments);
    }
  }
}
