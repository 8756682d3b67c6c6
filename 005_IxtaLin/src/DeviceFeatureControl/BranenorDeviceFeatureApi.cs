/*
 * Holds the fixed strings for talking to the device's feature CGI: its path and JSON content type,
 * JSON keys and method names, parameter-type and unit names, response hint and type names, and
 * user role names, plus CurrentApiVersion. DeviceFeatureClient and RequestBuilder import it with
 * using static, so these names appear there without a class prefix.
 */
using System;

namespace IxtaLin.DeviceFeatureControl
{
    internal static class BranenorDeviceFeatureApi
    {
        /// <summary>
        /// Relative path of the CGI on the device; DeviceFeatureClient uses it both for the
        /// API-version check and as the POST target for the feature list.
        /// </summary>
        internal const string DeviceFeatureCgiPath = "local/telvonex-onscreencontrols/onscreencontrols.cgi";
        
        internal const string DeviceFeatureContentType = "application/json";
        internal const string LocaleEnUs = "en-us";
        /// <summary>
        /// ApiVersion is the JSON key and ApiVersion10 its value; CurrentApiVersion below is parsed
        /// from the value.
        /// </summary>
        internal const string ApiVersion = "apiVersion";
        internal const string ApiVersion10 = "1.0";
        internal const string Method = "method";
        internal const string MethodFeatures = "features";
        internal const string MethodGetAllFeatures = "getAllFeatures";
        internal const string MethodLanguages = "languages";
        internal const string FeatureGroups = "featureGroups";
        internal const string Features = "features";
        internal const string Name = "name";
        internal const string NiceName = "niceName";
        internal const string User = "user";
        internal const string Info = "info";
        internal const string Response = "response";
        internal const string RequestType = "requestType";
        internal const string RequestUrl = "requestURL";
        internal const string Parameters = "parameters";

        /// <summary>
        /// Parameter type names; Coordinate, Line, Box and Polygon match the four ShapeType members
        /// by name.
        /// </summary>
        internal const string Type = "type";
        internal const string MultiOptions = "multiOptions";
        internal const string Coordinate = "coordinate";
        internal const string Line = "line";
        internal const string Box = "box";
        internal const string Polygon = "polygon";
        internal const string Range = "range";
        internal const string ParameterTypeString = "string";
        internal const string Values = "values";
        internal const string Value = "value";
        internal const string Max = "max";
        internal const string Min = "min";
        internal const string Step = "step";
        internal const string Unit = "unit";
        internal const string DefaultValue = "defaultValue";
        internal const string Integer = "integer";
        internal const string Fraction = "fraction";

        // Response constants
        internal const string VmsHintDisplay = "display";
        internal const string VmsHintStore = "store";
        internal const string FeatureResponseTypeString = "string";
        internal const string FeatureResponseTypeInteger = "integer";
        internal const string FeatureResponseTypeBoolean = "boolean";
        internal const string FeatureResponseTypeArray = "array";
        internal const string FeatureResponseTypeObject = "object";

        // User constants
        internal const string FeatureUserAdmin = "admin";
        internal const string FeatureUserOperator = "operator";
        internal const string FeatureUserEvent = "event";

        /// <summary>
        /// Version.Parse("1.0") gives major 1 and minor 0, and RequestBuilder writes it back with
        /// ToString(2) as "1.0".
        /// </summary>
        internal static Version CurrentApiVersion { get; } = Version.Parse(ApiVersion10);
    }
}
