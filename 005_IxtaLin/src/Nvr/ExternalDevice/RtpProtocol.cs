/*
 * Lists the streaming protocols for an external device, with NotSupported as a fourth value.
 */
namespace IxtaLin.Nvr.ExternalDevice;

public enum RtpProtocol
{
    Rtspt,
    Rtsph,
    Rtspsh,
    NotSupported
}
