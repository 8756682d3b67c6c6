/*
 * Turns each BasicDeviceInformationPropertyType into the wire name that GetPropertiesAsync sends
 * in propertyList. ResponseParser.ParseResult matches these strings against the JsonProperty names
 * on BasicDeviceInformationProperties, so each value here must equal its attribute exactly.
 * Otherwise the property is left out of the result without any error.
 */
namespace IxtaLin.BasicDeviceInformation.Private
{
    using System.Globalization;
    using Telvonex.Core.Logging;
    using Newtonsoft.Json;

    /// <summary>
    /// Basic device information property types extensions.
    /// </summary>
    internal static class BasicDeviceInformationPropertyTypeExtensions
    {
        /// <summary>
        /// Converts a value into a string.
        /// </summary>
        /// <param name="value">
        /// The basic device information property type.
        /// </param>
        /// <returns>
        /// The string representation of the basic device information property type.
        /// </returns>
        public static string ToValue(this BasicDeviceInformationPropertyType value)
        {
            // Each enum member needs its own case. A member added without one falls to the default
            // branch instead of reaching the device.
            switch (value)
            {
                case BasicDeviceInformationPropertyType.Architecture:
                    return "Architecture";
                case BasicDeviceInformationPropertyType.HardwareId:
                    return "HardwareID";
                case BasicDeviceInformationPropertyType.ProductVariant:
                    return "ProdVariant";
                // The wire name WebURL differs in case from the member name. ParseResult returns
                // this property's value as the Uri's ToString text.
                case BasicDeviceInformationPropertyType.WebUrl:
                    return "WebURL";
                case BasicDeviceInformationPropertyType.ProductNumber:
                    return "ProdNbr";
                case BasicDeviceInformationPropertyType.SerialNumber:
                    return "SerialNumber";
                case BasicDeviceInformationPropertyType.Brand:
                    return "Brand";
                case BasicDeviceInformationPropertyType.SystemOnChipSerialNumber:
                    return "SocSerialNumber";
                case BasicDeviceInformationPropertyType.SystemOnChip:
                    return "Soc";
                case BasicDeviceInformationPropertyType.BuildDate:
                    return "BuildDate";
                case BasicDeviceInformationPropertyType.ProductShortName:
                    return "ProdShortName";
                // The wire name is Version rather than one derived from the member name, matching
                // the JsonProperty on FirmwareVersion.
                case BasicDeviceInformationPropertyType.FirmwareVersion:
                    return "Version";
                case BasicDeviceInformationPropertyType.ProductFullName:
                    return "ProdFullName";
                case BasicDeviceInformationPropertyType.ProductType:
                    return "ProdType";
                // An undefined value, such as one cast from an integer, is logged and thrown as a
                // BranenorException. GetPropertiesAsync calls this while building its list, so the
                // request is then never sent.
                default:
                    var m = string.Format(CultureInfo.InvariantCulture, "Invalid basic device information property type: {0}", value);
                    Log.Warn(m);
                    throw new BranenorException(m);
            }
        }
    }
}
