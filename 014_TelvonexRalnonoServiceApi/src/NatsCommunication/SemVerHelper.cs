/*
 * Reads the SemVer from a message type's MessageVersionAttribute and throws NotSupportedException
 * naming the type when the attribute is absent. The generic overload only forwards typeof of its
 * argument.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication
{
  using System;
  using AsyncApi;
  using AsyncApi.MessageHeader;

  internal static class SemVerHelper
  {
    public static SemVer GetMessageVersion<TMessageType>()
    {
      return GetMessageVersion(typeof(TMessageType));
    }

    public static SemVer GetMessageVersion(Type messageType)
    {
      var attribute =
        (MessageVersionAttribute?)Attribute.GetCustomAttribute(
          messageType, typeof(MessageVersionAttribute)
        );

      if (attribute == null)
      {
        throw new NotSupportedException(
          "Missing version attribute for message type " + messageType.FullName
        );
      }

      return attribute.Version;
    }
  }
}
