namespace IxtaLin.BasicDeviceInformation
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Basic device information properties.
    /// </summary>
    public class BasicDeviceInformationProperties
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BasicDeviceInformationProperties"/> class.
        /// </summary>
        /// <param name="architecture">
        /// The architecture.
        /// </param>
        /// <param name="hardwareId">
        /// The hardware ID.
        /// </param>
        /// <param name="productVariant">
        /// The product variant.
        /// </param>
        /// <param name="webUrl">
        /// The web URL.
        /// </param>
        /// <param name="productNumber">
        /// The product number.
        /// </param>
        /// <param name="serialNumber">
        /// The serial number.
        /// </param>
        /// <param name="brand">
        /// The brand.
        /// </param>
        /// <param name="systemOnChipSerialNumber">
        /// The system-on-chip serial number.
        /// </param>
        /// <param name="systemOnChip">
        /// The system-on-chip.
        /// </param>
        /// <param name="buildDate">
        /// The build date.
        /// </param>
        /// <param name="productShortName">
        /// The product short name.
        /// </param>
        /// <param name="firmwareVersion">
        /// The firmware version.
        /// </param>
        /// <param name="productFullName">
        /// The product full name.
        /// </param>
        /// <param name="productType">
        /// The product type.
        /// </param>
        public BasicDeviceInformationProperties(
            string architecture,
            string hardwareId,
            string productVariant,
            Uri webUrl,
            string productNumber,
            string serialNumber,
            string brand,
            string systemOnChipSerialNumber,
            string systemOnChip,
            string buildDate,
            string productShortName,
            string firmwareVersion,
            string productFullName,
            string productType)
        {
            // All values are stored as given; none is checked for null, so any property missing
            // from the device reply stays null.
            this.Architecture = architecture;
            this.HardwareId = hardwareId;
            this.ProductVariant = productVariant;
            // The web URL is the only property typed as a Uri, so the JSON reader must parse it as
            // one rather than keep it as text.
            this.WebUrl = webUrl;
            this.ProductNumber = productNumber;
            this.SerialNumber = serialNumber;
            this.Brand = brand;
            this.SystemOnChipSerialNumber = systemOnChipSerialNumber;
            this.SystemOnChip = systemOnChip;
            // The build date is kept as device text and not parsed into a date, so its format is
            // whatever the device reports.
            this.BuildDate = buildDate;
            this.ProductShortName = productShortName;
            // The firmware version is read from the JSON key "Version", not a key with "Firmware"
            // in its name.
            this.FirmwareVersion = firmwareVersion;
            this.ProductFullName = productFullName;
            this.ProductType = productType;
        }

        /// <summary>
        /// Gets the architecture.
        /// </summary>
        [JsonProperty("Architecture")]
        public string Architecture { get; }

        /// <summary>
        /// Gets the hardware ID.
        /// </summary>
        [JsonProperty("HardwareID")]
        public string HardwareId { get; }

        /// <summary>
        /// Gets the product variant.
        /// </summary>
        [JsonProperty("ProdVariant")]
        public string ProductVariant { get; }

        /// <summary>
        /// Gets the web URL.
        /// </summary>
        [JsonProperty("WebURL")]
        public Uri WebUrl { get; }

        /// <summary>
        /// Gets the product number.
        /// </summary>
        [JsonProperty("ProdNbr")]
        public string ProductNumber { get; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        [JsonProperty("SerialNumber")]
        public string SerialNumber { get; }

        /// <summary>
        /// Gets the brand.
        /// </summary>
        [JsonProperty("Brand")]
        public string Brand { get; }

        /// <summary>
        /// Gets the system-on-chip serial number.
        /// </summary>
        [JsonProperty("SocSerialNumber")]
        public string SystemOnChipSerialNumber { get; }

        /// <summary>
        /// Gets the system-on chip.
        /// </summary>
        [JsonProperty("Soc")]
        public string SystemOnChip { get; }

        /// <summary>
        /// Gets the build date.
        /// </summary>
        [JsonProperty("BuildDate")]
        public string BuildDate { get; }

        /// <summary>
        /// Gets the product short name.
        /// </summary>
        [JsonProperty("ProdShortName")]
        public string ProductShortName { get; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        [JsonProperty("Version")]
        public string FirmwareVersion { get; }

        /// <summary>
        /// Gets the product full name.
        /// </summary>
        [JsonProperty("ProdFullName")]
        public string ProductFullName { get; }

        /// <summary>
        /// Gets the product type.
        /// </summary>
        [JsonProperty("ProdType")]
        public string ProductType { get; }
    }
}
