/*
 * Decides whether a channel interface type is usable by inspecting every type argument of its
 * generic channel interfaces, caching the verdict per type. ValidateChannel looks up or computes a
 * problem description and throws NotSupportedException when it is non-empty. The description comes
 * from three checks run in a fixed, short-circuiting order: missing message attributes, header
 * versions other than V1 or V2, and V1 headers on channels built from more than one generic
 * channel interface. A computed failure is logged as a warning.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// Checks message types managed by a channel interface. <br />
/// Returns a NotSupportedException for not supported types.
/// </summary>
internal class ChannelValidator : IChannelValidator
{
    private readonly ILogger<ChannelValidator> logger;
    private readonly IMessageTypeAttributeService messageTypeAttributeService;
    /// <summary>
    /// Caches, per channel type, the problem text, or null when the type passed; concurrent first
    /// calls for one type may each compute it.
    /// </summary>
    private readonly ConcurrentDictionary<Type, string> typeToValidationProblemDescription = [];

    public ChannelValidator(ILogger<ChannelValidator> logger, IMessageTypeAttributeService messageTypeAttributeService)
    {
        this.logger = logger;
        this.messageTypeAttributeService = messageTypeAttributeService;
    }

    public void ValidateChannel(Type channelType)
    {
        // A null stored for a valid type makes the check below pass; a cached description makes
        // every later call throw again without re-running the checks.
        var problemDescription = typeToValidationProblemDescription.GetOrAdd(channelType, GetProblemDescriptionForType);
        if (!string.IsNullOrEmpty(problemDescription))
        {
            throw new NotSupportedException(
                $"The channel type {channelType.FullName} is not supported." +
                $"{Environment.NewLine}{problemDescription}");
        }
    }

    public bool HasMessageTypesWithoutRequiredAttributes(string channelTypeFullName, IList<Type> genericChannelInterfaces, out string? problemDescription)
    {
        problemDescription = null;
        // Each message type adds one line per missing attribute, so a type lacking all three
        // yields three lines; a type used in two channel interfaces is listed twice.
        var missingAttributeTypes = SelectAllMessageTypes(genericChannelInterfaces)
            .SelectMany(CheckForMissingAttributeProblems)
            .ToList();
        if (missingAttributeTypes.Count > 0)
        {
            problemDescription = $"Channel {channelTypeFullName} has message types with missing attributes. " +
                                 $"{Environment.NewLine}{string.Join(Environment.NewLine, missingAttributeTypes.Select(item => "  - " + item))}";
        }

        return problemDescription != null;
    }

    public bool HasMessageTypesWithV1HeaderAndIsMultiMessageChannel(string channelTypeFullName, IList<Type> genericChannelInterfaces, out string? problemDescription)
    {
        problemDescription = null;
        var messageTypesWithV1Header = SelectAllMessageTypes(genericChannelInterfaces)
            .Where(messageType => messageTypeAttributeService.GetHeaderVersion(messageType)
                .Equals(HeaderVersions.V1))
            .ToList();

        // More than one generic channel interface counts as multi-message; e.g. an interface
        // deriving from IPublishSubscribeChannel<A> and IPublishSubscribeChannel<B> has Count 2
        // and fails if A or B uses a V1 header.
        var isMultiMessageChannel = genericChannelInterfaces.Count > 1;

        if (isMultiMessageChannel && messageTypesWithV1Header.Count > 0)
        {
            problemDescription = $"Channel {channelTypeFullName} supports multiple messages but has message types with V1 header. " +
                                 $"{Environment.NewLine}  Upgrade the following message types to a V2 header.: " +
                                 $"{Environment.NewLine}{string.Join(Environment.NewLine, messageTypesWithV1Header.Select(t => "  - " + t.FullName))}";
        }

        return problemDescription != null;
    }

    public bool HasMessageTypesWithUnsupportedHeaderVersions(string channelTypeFullName, IList<Type> genericChannelInterfaces, out string? problemDescription)
    {
        problemDescription = null;
        var unsupportedMessageTypes = SelectAllMessageTypes(genericChannelInterfaces)
            .Select(messageType =>
            {
                var headerVersion = messageTypeAttributeService.GetHeaderVersion(messageType);
                return (messageType, headerVersion);
            })
            .Where(tuple => tuple.headerVersion != HeaderVersions.V1 && tuple.headerVersion != HeaderVersions.V2)
            .ToList();
        if (unsupportedMessageTypes.Count > 0)
        {
            problemDescription = $"Channel {channelTypeFullName} has message version with not supported header versions. " +
                                 $"{Environment.NewLine}{string.Join(Environment.NewLine,
                                     unsupportedMessageTypes.Select(tuple => $"  - header version {tuple.headerVersion} on {tuple.messageType.FullName}"))}";
        }

        return problemDescription != null;
    }

    private static IEnumerable<Type> SelectAllMessageTypes(IList<Type> genericChannelInterfaces)
    {
        // For request-reply interfaces this yields both the request and the reply type, so both
        // are checked.
        return genericChannelInterfaces.SelectMany(channelInterface => channelInterface.GetGenericArguments());
    }

    private string GetProblemDescriptionForType(Type channelType)
    {
        var genericChannelInterfaces = ChannelTypeCheckHelper.GetGenericChannelInterfaces(channelType);
        var channelTypeFullName = channelType.FullName!;
        string? problemDescription;
        // Short-circuit order matters: the header checks run only when every message type has all
        // three attributes, so header versions are read only from fully attributed types, and only
        // the first failing check's description is reported.
        if (HasMessageTypesWithoutRequiredAttributes(channelTypeFullName, genericChannelInterfaces, out problemDescription) ||
            HasMessageTypesWithUnsupportedHeaderVersions(channelTypeFullName, genericChannelInterfaces, out problemDescription) ||
            HasMessageTypesWithV1HeaderAndIsMultiMessageChannel(channelTypeFullName, genericChannelInterfaces, out problemDescription))
        {
            logger.LogWarning("Channel {ChannelName} is invalid: {ProblemDescription}",
                ChannelTypeHelper.GetDisplayStringForChannelType(channelType),
                problemDescription);
        }
        else
        {
            // Every check returns false with a null out value here; the reset keeps the cached
            // value null for valid types.
            problemDescription = null;
        }

        return problemDescription!;
    }

    private IEnumerable<string> CheckForMissingAttributeProblems(Type messageType)
    {
        // Separate ifs rather than else-ifs, so every missing attribute is reported, not only the
        // first.
        if (!messageTypeAttributeService.TryGetMessageId(messageType, out _))
        {
            yield return "Missing message id attribute for type " + messageType.FullName;
        }

        if (!messageTypeAttributeService.TryGetMessageVersion(messageType, out _))
        {
            yield return "Missing message version attribute for type " + messageType.FullName;
        }

        if (!messageTypeAttributeService.TryGetHeaderVersion(messageType, out _))
        {
            yield return "Missing header version attribute for type " + messageType.FullName;
        }
    }
}
