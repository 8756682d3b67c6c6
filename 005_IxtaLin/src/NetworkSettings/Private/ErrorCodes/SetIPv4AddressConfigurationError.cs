/*
 * Names the error code and sub-codes returned when setting the IPv4 address configuration.
 * Description attributes give each sub-code a readable message.
 */
using System.ComponentModel;

namespace IxtaLin.NetworkSettings.Private.ErrorCodes
{
    /// <summary>
    /// Its only code, 5000, sits above GeneralErrorCode's 1000–4004 range, so it never collides
    /// with the shared codes.
    /// </summary>
    internal enum SetIpV4AddressConfigurationErrorCode
    {
        NoDeviceFoundForTheGivenDeviceName = 5000
    }

    /// <summary>
    /// Sub-codes run from 100 to 107, one for each request field: device name, mode, default
    /// router, address list, address, prefix length and broadcast. Code 107 marks a bad combination
    /// of address, prefix length and broadcast.
    /// </summary>
    internal enum SetIpV4AddressConfigurationErrorSubCode
    {
        /// <summary>Parameter deviceName error.</summary>
        [Description("Parameter deviceName error.")]
        ParameterDeviceNameError = 100,
        /// <summary>Parameter configurationMode error.</summary>
        [Description("Parameter configurationMode error.")]
        ParameterConfigurationModeError = 101,
        /// <summary>Parameter staticDefaultRouter error.</summary>
        [Description("Parameter staticDefaultRouter error.")]
        ParameterStaticDefaultRouterError = 102,
        /// <summary>Parameter staticAddressConfigurations error.</summary>
        [Description("Parameter staticAddressConfigurations error.")]
        ParameterStaticAddressConfigurationsError = 103,
        /// <summary>Parameter address error.</summary>
        [Description("Parameter address error.")]
        ParameterAddressError = 104,
        /// <summary>Parameter prefixLength error.</summary>
        [Description("Parameter prefixLength error.")]
        ParameterPrefixLengthError = 105,
        /// <summary>Parameter broadcast error.</summary>
        [Description("Parameter broadcast error.")]
        ParameterBroadcastError = 106,
        /// <summary>Parameter address/prefixLength/broadcast combination error.</summary>
        [Description("Parameter address/prefixLength/broadcast combination error.")]
        ParameterAddressOrPrefixLengthOrBroadcastCombinationError = 107
    }
}
