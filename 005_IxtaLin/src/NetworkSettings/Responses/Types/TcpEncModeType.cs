/*
 * Lists the three modes of the TcpEnc setting that a response can carry.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.NetworkSettings.Responses.Types
{
    /// <summary>
    /// Turns off the CA1704 spelling check for the Enc part of the name.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1704:IdentifiersShouldBeSpelledCorrectly",
        MessageId = "Enc",
        Justification = "Spelling is correct.")]
    public enum TcpEncModeType
    {
        /// <summary>
        /// Disabled is 0, so it is the enum's default value.
        /// </summary>
        Disabled,
        AcceptAndInitiate,
        AcceptOnly
    }
}
