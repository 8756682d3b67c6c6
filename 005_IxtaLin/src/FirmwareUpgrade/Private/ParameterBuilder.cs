/*
 * Builds the single type parameter for the firmware upgrade CGI, set to either normal or
 * factorydefault.
 */
using System.Collections.Specialized;

namespace IxtaLin.FirmwareUpgrade.Private
{
    internal class ParameterBuilder : IParameterBuilder
    {
        /// <summary>
        /// Each call returns a new collection, so a caller that adds keys does not affect later
        /// requests.
        /// </summary>
        public NameValueCollection BuildNormalFirmwareUpgradeParameters() =>
            new NameValueCollection
            {
                {BranenorFirmwareUpgradeApi.UpgradeType, BranenorFirmwareUpgradeApi.NormalUpgrade}
            };

        public NameValueCollection BuildFactoryDefaultFirmwareUpgradeParameters() =>
            new NameValueCollection
            {
                {BranenorFirmwareUpgradeApi.UpgradeType, BranenorFirmwareUpgradeApi.FactoryDefaultUpgrade}
            };
    }
}
