/*
 * Declares building the query parameters for a normal upgrade and for a factory-default upgrade.
 */
using System.Collections.Specialized;

namespace IxtaLin.FirmwareUpgrade.Private
{
    internal interface IParameterBuilder
    {
        NameValueCollection BuildNormalFirmwareUpgradeParameters();
        NameValueCollection BuildFactoryDefaultFirmwareUpgradeParameters();
    }
}
