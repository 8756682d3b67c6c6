/*
 * Reads a channel type's address from its ChannelAddressAttribute, extracts the {key} placeholders
 * of an address, substitutes values into them and checks address syntax. Both public injection
 * paths first require the placeholder keys to equal the supplied dictionary keys exactly. They
 * then call the private routine, which checks each value, replaces the placeholders and checks the
 * result. The Try variants turn failures into false with a null output.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;

internal static class ChannelAddressUtils
{
    /// <summary>
    /// Keys are letters, digits, hyphens and underscores, so "{nats-server-id}" yields ParamKey
    /// "nats-server-id", while "{a.b}" is not treated as a placeholder.
    /// </summary>
    private static readonly Regex AddressParameterKeysRegex =
        new(@"\{(?<ParamKey>[-_a-zA-Z\d]+)\}", RegexOptions.Compiled);

    /// <summary>
    /// Values use the same character set, with at least one character, so an injected value cannot
    /// add dots, braces or an empty segment.
    /// </summary>
    private static readonly Regex ValidParameterValueRegex = new(@"^[-_a-zA-Z\d]+$", RegexOptions.Compiled);
    /// <summary>
    /// A complete address has an optional "$SYS." prefix followed only by letters, digits, hyphens,
    /// underscores and dots; braces fail, so a placeholder left unreplaced fails.
    /// </summary>
    private static readonly Regex ValidAddressRegex = new(@"^(\$SYS\.)?[-_.a-zA-Z\d]+$", RegexOptions.Compiled);

    public static ChannelAddress GetAddress<TChannel>()
        where TChannel : IChannel
    {
        return GetAddress(typeof(TChannel));
    }

    public static ChannelAddress GetAddress(Type channelType)
    {
        // When the attribute is absent this throws, and there is no fallback address.
        var channelAddressAttribute = channelType.GetCustomAttribute<ChannelAddressAttribute>() ??
                                      throw new InvalidOperationException(
                                          $"{nameof(ChannelAddressAttribute)} is missing on {ChannelTypeHelper.GetDisplayStringForChannelType(channelType)}.");

        return channelAddressAttribute.Address;
    }

    /// <summary>
    ///     Returns a collection of parameter keys from a channel address with parameters. If the same parameter key
    ///     is used multiple times in a channel address, false is returned.
    /// </summary>
    public static bool TryGetParameterKeys(string channelAddress, out ISet<string>? parameterKeys)
    {
        // Example: "orders.{region}.{id}" gives ["region", "id"], and "a.{x}.{x}" gives ["x",
        // "x"].
        var listOfKeys = AddressParameterKeysRegex.Matches(channelAddress).Cast<Match>()
            .Select(match => match.Groups["ParamKey"].Value).ToList();

        parameterKeys = new HashSet<string>(listOfKeys); // removes duplicates

        // The counts differ only when a key repeats: "a.{x}.{x}" has 2 matches but 1 set entry, so
        // it gets false and a null set.
        if (listOfKeys.Count == parameterKeys.Count)
        {
            return true;
        }

        parameterKeys = null;
        return false;
    }

    public static bool TryInjectParameters(string channelAddress,
        IDictionary<string, string> channelAddressParameters,
        out string? channelAddressWithParameterValues)
    {
        var result = TryGetParameterKeys(channelAddress, out var parameterKeys);

        if (result)
        {
            try
            {
                // A missing or extra dictionary key returns false without injecting anything.
                if (parameterKeys!.SetEquals(channelAddressParameters.Keys))
                {
                    channelAddressWithParameterValues = InjectParameters(channelAddress, channelAddressParameters);
                    return true;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        // Reached on duplicate keys, mismatched keys or any exception thrown during injection.
        channelAddressWithParameterValues = null;
        return false;
    }

    public static bool TryInjectParameters(ChannelAddress channelAddress,
        IDictionary<string, string> channelAddressParameters,
        out string? channelAddressWithParameterValues)
    {
        // Unlike the string overload, only InvalidChannelAddressException becomes false; other
        // exceptions reach the caller.
        try
        {
            channelAddressWithParameterValues = InjectParameters(channelAddress, channelAddressParameters);
        }
        catch (InvalidChannelAddressException)
        {
            channelAddressWithParameterValues = null;
            return false;
        }

        return true;
    }

    public static string InjectParameters(ChannelAddress channelAddress,
        IDictionary<string, string> channelAddressParameters)
    {
        if (!channelAddress.ParameterKeys.SetEquals(channelAddressParameters.Keys))
        {
            throw new InvalidChannelAddressException(
                "Injecting parameters failed. Defined channel parameters keys do not match with keys of injected parameters.");
        }

        return InjectParameters(channelAddress.InternalValue, channelAddressParameters);
    }

    public static bool IsValid(string? channelAddress)
    {
        return channelAddress is not null && ValidAddressRegex.IsMatch(channelAddress);
    }

    private static string InjectParameters(string channelAddress,
        IDictionary<string, string> channelAddressParameters)
    {
        var channelAddressBuilder = new System.Text.StringBuilder(channelAddress);

        foreach (var parameter in channelAddressParameters)
        {
            // Each value is checked before its placeholder is replaced, and the first invalid
            // value throws.
            if (!ValidParameterValueRegex.IsMatch(parameter.Value))
            {
                throw new InvalidChannelAddressException(
                    $"Injecting parameters failed. Injected value '{parameter.Value}' is invalid");
            }

            var parameterKey = "{" + parameter.Key + "}";
            // Every occurrence of the placeholder is replaced. Trace: "orders.{region}.{id}" with
            // region=eu and id=42 becomes "orders.eu.42".
            channelAddressBuilder = channelAddressBuilder.Replace(parameterKey, parameter.Value);
        }

        var channelAddressWithParameterValues = channelAddressBuilder.ToString();

        // Any brace still present, or a bad base address, fails the regex here.
        if (!IsValid(channelAddressWithParameterValues))
        {
            throw new InvalidChannelAddressException(
                "Injecting parameters failed. Resulting channel address invalid.");
        }

        return channelAddressWithParameterValues;
    }
}
