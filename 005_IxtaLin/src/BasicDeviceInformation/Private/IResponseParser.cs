using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.BasicDeviceInformation.Private
{
    /// <summary>
    /// Turns the device's property container into the results callers get back. The public client
    /// takes BasicDeviceInformationPropertyType values, but this parser takes the wanted property
    /// names as strings. Those names therefore have to match the property names in the container.
    /// </summary>
    internal interface IResponseParser
    {
        /// <summary>
        /// Parse result from the GetAllProperties command.
        /// </summary>
        /// <param name="result">The result from the request</param>
        /// <returns>The captured properties</returns>
        BasicDeviceInformationProperties ParseGetAllPropertiesCommand(BasicDeviceInformationPropertiesContainer result);

        /// <summary>
        /// Parse result from the GetProperties command.
        /// </summary>
        /// <param name="result">The result from the request</param>
        /// <param name="wantedProperties">List of wanted Properties</param>
        /// <returns>A NameValueCollection with the wanted properties.</returns>
        NameValueCollection ParseGetPropertiesCommand(BasicDeviceInformationPropertiesContainer result, IReadOnlyList<string> wantedProperties);

        /// <summary>
        /// Parse result from the GetSupportedApiVersions command.
        /// </summary>
        /// <param name="result">The result from the request</param>
        /// <returns>A collection of strings with the available Api Versions</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.")]
        IReadOnlyList<string> ParseGetSupportedApiVersionsCommand(BasicDeviceInformationSupportedApiVersions result);
    }
}
