namespace IxtaLin.MultiDevice.Private
{
    /// <summary>
    /// Represents the BRANENOR API v3 multi device properties entry point.
    /// </summary>
    internal class BranenorMultiDevicePropertiesApi
    {
        /// <summary>
        /// The path to the get base properties cgi.
        /// </summary>
        internal const string GetBasePropertiesParamsPath = "telvonex-cgi/multideviceproperties/getbaseproperties.cgi";

        /// <summary>
        /// The schema version to use.
        /// </summary>
        internal const string SchemaVersionParameter = "schemaversion";
    }
}
