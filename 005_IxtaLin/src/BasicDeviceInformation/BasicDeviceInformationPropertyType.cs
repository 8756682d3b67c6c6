namespace IxtaLin.BasicDeviceInformation
{
    /// <summary>
    /// Properties that can be requested from the BasicDeviceInformation service.
    /// </summary>
    public enum BasicDeviceInformationPropertyType
    {
        /// <summary>
        /// The architecture.
        /// </summary>
        Architecture,

        /// <summary>
        /// The hardware id.
        /// </summary>
        HardwareId,

        /// <summary>
        /// The product variant.
        /// </summary>
        ProductVariant,

        /// <summary>
        /// The web url.
        /// </summary>
        WebUrl,

        /// <summary>
        /// The product number.
        /// </summary>
        ProductNumber,

        /// <summary>
        /// The serial number.
        /// </summary>
        SerialNumber,

        /// <summary>
        /// The brand.
        /// </summary>
        Brand,

        /// <summary>
        /// The system-on-chip serial number.
        /// </summary>
        SystemOnChipSerialNumber,

        /// <summary>
        /// The system-on-chip.
        /// </summary>
        SystemOnChip,

        /// <summary>
        /// The build date.
        /// </summary>
        BuildDate,

        /// <summary>
        /// The product short name.
        /// </summary>
        ProductShortName,

        /// <summary>
        /// The firmware version.
        /// </summary>
        FirmwareVersion,

        /// <summary>
        /// The product full name.
        /// </summary>
        ProductFullName,

        /// <summary>
        /// The product type.
        /// </summary>
        ProductType
    }
}
