/*
 * Finds channel interfaces by reflection. An interface qualifies when it inherits, directly or
 * through other interfaces, a closed or open form of either generic channel interface. Assembly
 * scanning and the per-type lookup of channel interfaces both rest on the same comparison of
 * generic definitions.
 */
using System.Reflection;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// Tells whether the type is the request-reply or publish-subscribe channel generic type. <br />
/// Or an interface that derives from those.
/// </summary>
public class ChannelTypeCheckHelper
{
    private static readonly Type PublishSubscribeGenericType = typeof(IPublishSubscribeChannel<>);
    private static readonly Type RequestReplyGenericType = typeof(IRequestReplyChannel<,>);

    public static HashSet<Type> GetChannelInterfaceTypes(Assembly assembly)
    {
        return new HashSet<Type>(assembly.GetTypes().Where<Type>(InheritsFromGenericChannelTypes));
    }
    
    internal static bool IsGenericChannelInterface(Type interfaceTypeToTest)
    {
        if (!interfaceTypeToTest.IsGenericType)
        {
            return false;
        }

        // Reducing to the open definition lets any type arguments match, e.g.
        // IRequestReplyChannel<A, B> becomes IRequestReplyChannel<,>.
        var genericWithoutParameterization = interfaceTypeToTest.GetGenericTypeDefinition();
        return genericWithoutParameterization == PublishSubscribeGenericType ||
               genericWithoutParameterization == RequestReplyGenericType;
    }

    internal static bool InheritsFromGenericChannelTypes(Type typeToTest)
    {
        if (!typeToTest.IsInterface)
        {
            return false;
        }

        // GetInterfaces lists inherited interfaces but not the type itself, so a bare closed
        // channel generic does not qualify; only interfaces deriving from one do.
        return typeToTest
            .GetInterfaces()
            .Any<Type>(IsGenericChannelInterface);
    }
    
    internal static IList<Type> GetGenericChannelInterfaces(Type channelType)
    {
        return channelType
            .GetInterfaces()
            .Where<Type>(IsGenericChannelInterface)
            .ToList();
    }
}
