/*
 * Wraps a channel address string and validates it once, in the constructor, so an instance built
 * that way holds an address that passed the checks. Parameter keys are extracted first. An address
 * with parameters is checked by filling in every key; one without them is checked directly.
 * Equality, hashing and the string form all use the raw string alone.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;

[PublicAPI]
public readonly struct ChannelAddress : IEquatable<ChannelAddress>
{
    public ChannelAddress([NotNull] string internalValue)
    {
        InternalValue = internalValue ?? throw new ArgumentNullException(nameof(internalValue));

        if (!ChannelAddressUtils.TryGetParameterKeys(InternalValue, out var parameterKeys))
        {
            throw new InvalidChannelAddressException("Channel address contains an invalid parameter definition.");
        }

        ParameterKeys = parameterKeys;

        // With parameters, the raw template is not checked directly; instead each key is filled
        // with "test-value" and the injection must succeed, so a template whose filled-in form is
        // invalid is rejected.
        if (HasParameters)
        {
            if (
                !ChannelAddressUtils.TryInjectParameters(
                    internalValue,
                    ParameterKeys.ToDictionary(key => key, key => "test-value"),
                    out _
                )
            )
            {
                throw new InvalidChannelAddressException("Channel address parameter injection results in invalid address.");
            }
        }
        else if (!ChannelAddressUtils.IsValid(internalValue))
        {
            throw new InvalidChannelAddressException("Channel address is not valid.");
        }
    }
    public string InternalValue { get; }

    public bool Equals(ChannelAddress other)
    {
        return InternalValue == other.InternalValue;
    }

    public override bool Equals(object? obj)
    {
        return obj is ChannelAddress address && Equals(address);
    }

    public override int GetHashCode()
    {
        // InternalValue is null only for a default-initialized struct, which skips the
        // constructor; this branch keeps hashing from throwing in that case.
        return InternalValue == null
            ? 0
            : InternalValue.GetHashCode();
    }

    public static bool operator ==(ChannelAddress left, ChannelAddress right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(ChannelAddress left, ChannelAddress right)
    {
        return !left.Equals(right);
    }

    public override string ToString()
    {
        return InternalValue;
    }

    public ISet<string> ParameterKeys { get; }

    public bool HasParameters => !ParameterKeys.IsEmpty();
}
