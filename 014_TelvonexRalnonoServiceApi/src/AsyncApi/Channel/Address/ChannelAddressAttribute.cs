/*
 * Stores raw address text; each read of Address builds and validates a new ChannelAddress, so bad
 * text throws on read.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;

[AttributeUsage(AttributeTargets.Interface)]
public class ChannelAddressAttribute : Attribute
{
    private readonly string address;
    internal ChannelAddress Address => new(address);

    public ChannelAddressAttribute(string address)
    {
        this.address = address;
    }
}
