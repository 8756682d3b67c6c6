namespace Telvonex.MediaStreaming;

/// <summary>
/// Whether a frame carried a digital signature, and if so whether it was found valid.
/// </summary>
public enum DigitalSignatureValidity
{
    NotSigned,
    Valid,
    Invalid
}
