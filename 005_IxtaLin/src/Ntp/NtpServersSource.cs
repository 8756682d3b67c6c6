/*
 * Static is value 0, so it is the default source.
 */
namespace IxtaLin.Ntp
{
    public enum NtpServersSource
    {
        Static,
        Dhcp
    }
}
