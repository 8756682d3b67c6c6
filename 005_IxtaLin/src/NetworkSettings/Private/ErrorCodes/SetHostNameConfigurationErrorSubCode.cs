/*
 * Names the host-name configuration error sub-codes, 100 and 101, one per request field. Each
 * Description attribute holds a readable message.
 */
using System.ComponentModel;

namespace IxtaLin.NetworkSettings.Private.ErrorCodes
{
    internal enum SetHostNameConfigurationErrorSubCode
    {
        /// <summary>Parameter staticHostname error.</summary>
        [Description("Parameter staticHostname error.")]
        ParameterStaticHostNameError = 100,
        /// <summary>Parameter useDhcpHostname error.</summary>
        [Description("Parameter useDhcpHostname error.")]
        ParameterUseDhcpHostNameError = 101
    }
}
