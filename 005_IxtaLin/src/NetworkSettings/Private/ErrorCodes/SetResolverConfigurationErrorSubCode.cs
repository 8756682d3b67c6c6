/*
 * Names the resolver configuration error sub-codes, one per request field from 100 to 103. Each
 * Description attribute holds a readable message.
 */
using System.ComponentModel;

namespace IxtaLin.NetworkSettings.Private.ErrorCodes
{
    /// <summary>
    /// Values restart at 100, as in the other sub-code enums, so a sub-code only has meaning
    /// together with its operation.
    /// </summary>
    internal enum SetResolverConfigurationErrorSubCode
    {
        /// <summary>Parameter useDhcpResolverInfo error.</summary>
        [Description("Parameter useDhcpResolverInfo error.")]
        ParameterUseDhcpResolverInfoError = 100,
        /// <summary>Parameter staticNameServers error.</summary>
        [Description("Parameter staticNameServers error.")]
        ParameterStaticNameServersError = 101,
        /// <summary>Parameter staticSearchDomains error.</summary>
        [Description("Parameter staticSearchDomains error.")]
        ParameterStaticSearchDomainsError = 102,
        /// <summary>Parameter staticDomainName error.</summary>
        [Description("Parameter staticDomainName error.")]
        ParameterStaticDomainNameEerror = 103
    }
}
