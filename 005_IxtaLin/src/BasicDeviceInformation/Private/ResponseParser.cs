namespace IxtaLin.BasicDeviceInformation.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using Telvonex.Core.Contracts;
    using Newtonsoft.Json;

    /// <summary>
    /// The basic device information response parser.
    /// </summary>
    internal class ResponseParser : IResponseParser
    {
        /// <summary>
        /// Converts the result from a get all properties command into the basic device information properties.
        /// </summary>
        /// <param name="result">
        /// The basic device information result.
        /// </param>
        /// <returns>
        /// The basic device information.
        /// </returns>
        public BasicDeviceInformationProperties ParseGetAllPropertiesCommand(BasicDeviceInformationPropertiesContainer result)
        {
            // A null result gives null instead of throwing.
            return result?.Properties;
        }

        /// <summary>
        /// Converts the result from a get (some) properties command into a
        /// name/value collection set of the caller wanted properties.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <param name="wantedProperties">
        /// The wanted properties.
        /// </param>
        /// <returns>
        /// The name/value collection.
        /// </returns>
        public NameValueCollection ParseGetPropertiesCommand(
                BasicDeviceInformationPropertiesContainer result,
                IReadOnlyList<string> wantedProperties)
        {
            return ParseResult(result, wantedProperties);
        }

        /// <summary>
        /// Converts the result from a get supported API versions command into
        /// an enum of API versions.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// List of supported API versions.
        /// </returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.")]
        public IReadOnlyList<string> ParseGetSupportedApiVersionsCommand(BasicDeviceInformationSupportedApiVersions result)
        {
            // Unlike the properties parser, a null result throws here.
            return result.SupportedApiVersions;
        }

        /// <summary>
        /// Builds name/value pairs by reflection over the JSON property attributes, so the keys are
        /// device key names such as "ProdNbr", not C# property names.
        /// </summary>
        private static NameValueCollection ParseResult(
            BasicDeviceInformationPropertiesContainer propertyListContainer,
            IReadOnlyList<string> wantedProperties)
        {
            NameValueCollection result = new NameValueCollection();

            // If the reply data or its property list is null, this throws.
            var properties = propertyListContainer.Properties.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // Properties without a JSON property attribute have no device key and are skipped.
                string propertyName = property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName;

                if (propertyName == null)
                {
                    continue;
                }

                // Null values become an empty string, and the Uri is written as text, so every
                // requested key appears even when the device left it out.
                string propertyValue = (property.GetValue(propertyListContainer.Properties) ?? string.Empty).ToString();

                // Matching is case sensitive; requested names with no matching property are
                // silently missing from the result.
                if (wantedProperties.Contains(propertyName))
                {
                    result.Add(propertyName, propertyValue);
                }
            }

            return result;
        }
    }
}
