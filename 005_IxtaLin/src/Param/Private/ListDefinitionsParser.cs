/*
 * Turns a parameter-definitions XML response into a ParameterTree of groups and typed parameters.
 * The public Parse loads the text and reads the model and firmware values. It then merges every
 * top-level group into one synthetic "root" group, lifting out the children of any group already
 * named "root". The private recursive Parse walks that merged element, building a Group for each
 * group element and passing each parameter element to CreateParameter, which picks a concrete
 * parameter class from the type element and then applies shared flags and names. Malformed pieces
 * below the root are logged and skipped; only unreadable XML or a missing root element throws.
 */
namespace IxtaLin.Param.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using Telvonex.Core.Logging;
    using IxtaLin.Param.ParameterDefinitions;

    /// <summary>
    /// Holds nothing but constants, and every helper is static, so separate Parse calls share no
    /// state.
    /// </summary>
    internal class ListDefinitionsParser : IListDefinitionsParser
    {
        /// <summary>
        /// Element names below combine this namespace with a local name in the "{namespace}local"
        /// form that XName accepts, so elements in another namespace or in none never match;
        /// attribute names carry no namespace.
        /// </summary>
        private const string Namespace = "{http://www.telvonex.com/ParameterDefinitionsSchema}";

        private const string ParameterDefinitionsElement = Namespace + "parameterDefinitions";

        private const string ModelElement = Namespace + "model";

        private const string FirmwareElement = Namespace + "firmwareVersion";

        private const string GroupElement = Namespace + "group";

        private const string ParameterElement = Namespace + "parameter";

        private const string TypeElement = Namespace + "type";

        private const string RangeEntryElement = Namespace + "rangeEntry";

        private const string BoolElement = Namespace + "bool";

        private const string EnumElement = Namespace + "enum";

        private const string HostNameElement = Namespace + "hostname";

        private const string IntElement = Namespace + "int";

        private const string IpElement = Namespace + "ip";

        private const string IpListElement = Namespace + "ipList";

        private const string PasswordElement = Namespace + "password";

        private const string StringElement = Namespace + "string";

        private const string TextAreaElement = Namespace + "textArea";

        private const string NameAttribute = "name";

        private const string ValueAttribute = "value";

        private const string ReadonlyAttribute = "readonly";

        private const string WriteonlyAttribute = "writeonly";

        private const string HiddenAttribute = "hidden";

        private const string ConstAttribute = "const";

        private const string NoSyncAttribute = "nosync";

        private const string InternalAttribute = "internal";

        private const string NiceNameAttribute = "niceName";

        private const string NiceValueAttribute = "niceValue";

        private const string SecurityLevelAttribute = "securityLevel";

        private const string MaxAttribute = "max";

        private const string MinAttribute = "min";

        private const string MaxLengthAttribute = "maxlen";

        private const string TrueAttributeValue = "true";

        private const string FalseAttributeValue = "false";

        /// <summary>
        /// Name given to the merged top-level group. A top-level group with this name has its
        /// children lifted into the merged group, and CreateGroup gives the merged group an empty
        /// full name.
        /// </summary>
        private const string RootNodeName = "root";

        /// <summary>
        /// Joins group and parameter names into full names, e.g. "Network" and "Dns" give
        /// "Network.Dns".
        /// </summary>
        private const string Delimiter = ".";

        /// <summary>
        /// Parses a whole list-definitions response into a tree. It throws BranenorProtocolException
        /// when the text is not XML or has no namespaced parameterDefinitions root element. Model
        /// and FirmwareVersion are null when those elements are absent.
        /// </summary>
        public ParameterTree Parse(string xml)
        {
            XDocument xmlDocument;
            try
            {
                xmlDocument = XDocument.Parse(xml);
            }
            catch (XmlException e)
            {
                // The returned exception's message tells a response that never mentions
                // parameterDefinitions apart from one that does but is broken XML.
                throw GetBranenorException(xml, e);
            }

            var parameterTree = new ParameterTree();

            // Element only inspects the document's outermost element, so the namespaced
            // parameterDefinitions must be the root; nesting it deeper also lands in this branch.
            var rootElement = xmlDocument.Element(ParameterDefinitionsElement);
            if (rootElement == null)
            {
                Log.Warn($"Failed to get parameterDefinitions element, {xml}");
                throw new BranenorProtocolException("Failed to get parameterDefinitions element.", null);
            }

            // Both values come from the element's text and stay null when the sub-element is
            // absent.
            parameterTree.Model = GetValueFromSubElement(rootElement, ModelElement);
            parameterTree.FirmwareVersion = GetValueFromSubElement(rootElement, FirmwareElement);

            // Only direct group children of the root are collected; any other children of the
            // root, such as stray parameters, never reach the tree.
            var allGroupElements = rootElement.Elements(GroupElement);
            var joinedGroupElement = new XElement(GroupElement, new XAttribute(NameAttribute, RootNodeName));
            foreach (var groupElement in allGroupElements)
            {
                // An exact, case-sensitive match on "root" unwraps the group. For example, a
                // "root" group holding parameter A plus a sibling group "Network" yields a merged
                // root whose children are A and the Network group. A group with no name attribute
                // compares as null and is nested as an ordinary group.
                if (groupElement.Attribute(NameAttribute)?.Value == RootNodeName)
                {
                    // Root node, group attribute value is "root", add to joined root node
                    joinedGroupElement.Add(groupElement.Elements());
                }
                else
                {
                    // Not root, add to joined root node
                    joinedGroupElement.Add(groupElement);
                }
            }

            // An empty parent name lets CreateGroup map the merged "root" to an empty full name,
            // so top-level children get unprefixed full names.
            parameterTree.RootNode = Parse(joinedGroupElement, string.Empty);

            return parameterTree;
        }

        /// <summary>
        /// Builds a Group for the element, then adds children in document order: nested groups
        /// recursively, and parameters only when CreateParameter returns one. Recursion depth
        /// follows the nesting depth of the XML.
        /// </summary>
        private static Group Parse(XElement element, string parentFullName)
        {
            var group = CreateGroup(element, parentFullName);

            foreach (var childElement in element.Elements())
            {
                // XName equality includes the namespace, so a group or parameter element without
                // the namespace falls into the warning branch and is dropped.
                if (childElement.Name == GroupElement) 
                {
                    // The child receives this group's full name; when that is empty, the child is
                    // named as if it sat at the top level.
                    var childGroup = Parse(childElement, group.FullName);
                    group.Children.Add(childGroup);
                }
                else if (childElement.Name == ParameterElement)
                {
                    var childNode = CreateParameter(childElement, group.FullName);
                    if (childNode != null)
                    {
                        group.Children.Add(childNode);
                    }
                }
                else
                {
                    Log.Warn($"Unknown XML node, {childElement}");
                }
            }

            return group;
        }

        /// <summary>
        /// Derives the full name from the parent's. With parent "Network" and name "Dns" the result
        /// is "Network.Dns". With no parent the result is the name itself, or empty when the name
        /// is "root". A nested group called "root" under "Network" keeps "Network.root". An element
        /// with a missing or empty name is logged and gets a default Group.
        /// </summary>
        private static Group CreateGroup(XElement element, string parentFullName)
        {
            var nameAttribute = element.Attribute(NameAttribute);
            if (!string.IsNullOrEmpty(nameAttribute?.Value))
            {
                string fullName;
                if (string.IsNullOrEmpty(parentFullName))
                {
                    fullName = nameAttribute.Value == RootNodeName ? string.Empty : nameAttribute.Value;
                }
                else
                {
                    fullName = parentFullName + Delimiter + nameAttribute.Value;
                }

                return new Group { Name = nameAttribute.Value, FullName = fullName };
            }

            Log.Warn($"Group element with no name, {element}");
            return new Group();
        }

        /// <summary>
        /// Checks three preconditions in order: a non-empty name, a value attribute, and a type
        /// element. Any failure, or a null from the type-specific factory, returns null, which the
        /// recursive Parse silently drops.
        /// </summary>
        private static Parameter CreateParameter(XElement parameterElement, string fullGroupName)
        {
            var typeElement = parameterElement.Element(TypeElement);
            var nameAttribute = parameterElement.Attribute(NameAttribute);
            var valueAttribute = parameterElement.Attribute(ValueAttribute);

            if (string.IsNullOrEmpty(nameAttribute?.Value))
            {
                Log.Warn($"name missing for parameter, {parameterElement}");
                return null;
            }

            // Only absence rejects the parameter; an empty value attribute passes through to the
            // type-specific factory.
            if (valueAttribute == null)
            {
                Log.Warn($"Value missing for parameter {parameterElement}");
                return null;
            }

            if (typeElement == null)
            {
                Log.Warn($"Type element missing for parameter {parameterElement}");
                return null;
            }

            var parameter = CreateParameterFromType(typeElement, parameterElement, valueAttribute);
            if (parameter == null)
            {
                Log.Warn($"Failed to create parameter, {parameterElement}");
                return null;
            }

            // Flags are read from the type element, not the parameter element, and only the exact
            // lowercase text "true" sets them, so "True" or "1" give false.
            parameter.ReadOnly = GetBoolAttribute(typeElement, ReadonlyAttribute);
            parameter.WriteOnly = GetBoolAttribute(typeElement, WriteonlyAttribute);
            parameter.Hidden = GetBoolAttribute(typeElement, HiddenAttribute);
            parameter.Const = GetBoolAttribute(typeElement, ConstAttribute);
            parameter.NoSync = GetBoolAttribute(typeElement, NoSyncAttribute);
            parameter.Internal = GetBoolAttribute(typeElement, InternalAttribute);

            // These two come from the parameter element and remain null when absent.
            parameter.NiceName = GetStringAttribute(parameterElement, NiceNameAttribute);
            parameter.SecurityLevel = GetStringAttribute(parameterElement, SecurityLevelAttribute);

            parameter.Name = nameAttribute.Value;
            // Full names join with the delimiter unless the group's full name is empty. A parameter
            // placed directly under the root gets "Name", without a leading delimiter, while a
            // parameter under "Network" gets "Network.Name".
            parameter.FullName = string.IsNullOrEmpty(fullGroupName) ? parameter.Name : fullGroupName + Delimiter + parameter.Name;

            return parameter;
        }

        /// <summary>
        /// Tests the type element's children in a fixed order and the first match wins, so a type
        /// holding both a bool and an int child becomes a BoolParameter. When none match, an
        /// UnknownTypeParameter keeps the raw value instead of dropping the parameter.
        /// </summary>
        private static Parameter CreateParameterFromType(XElement typeElement, XElement parameterElement, XAttribute valueAttribute)
        {
            Parameter parameter;

            XElement subTypeElement;

            if ((subTypeElement = typeElement.Element(BoolElement)) != null)
            {
                parameter = CreateBoolParameter(subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(EnumElement)) != null)
            {
                parameter = CreateEnumParameter(parameterElement, subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(HostNameElement)) != null)
            {
                parameter = CreateHostNameParameter(parameterElement, subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(IntElement)) != null)
            {
                parameter = CreateIntParameter(subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(IpElement)) != null)
            {
                parameter = CreateIpParameter(parameterElement, subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(IpListElement)) != null)
            {
                parameter = CreateIpListParameter(parameterElement, subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(PasswordElement)) != null)
            {
                parameter = CreatePasswordParameter(parameterElement, subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(StringElement)) != null)
            {
                parameter = CreateStringParameter(parameterElement, subTypeElement, valueAttribute);
            }

            else if ((subTypeElement = typeElement.Element(TextAreaElement)) != null)
            {
                parameter = CreateTextAreaParameter(parameterElement, subTypeElement, valueAttribute);
            }

            else
            {
                // Unknown type
                Log.Warn($"Unknown parameter type, {parameterElement}");
                parameter = CreateUnknownTypeParameter(typeElement, valueAttribute);
            }

            return parameter;
        }

        /// <summary>
        /// Needs both the true and false attributes on the bool element, otherwise returns null and
        /// the parameter is dropped. Value is assigned only on an exact match with TrueValue. With
        /// true="yes" and false="no", a value of "yes" sets Value to true; "no" and any other text
        /// leave it unassigned here, so they end up alike.
        /// </summary>
        private static Parameter CreateBoolParameter(XElement subTypeElement, XAttribute valueAttribute)
        {
            var parameter = new BoolParameter();

            var trueAttribute = subTypeElement.Attribute(TrueAttributeValue);
            var falseAttribute = subTypeElement.Attribute(FalseAttributeValue);

            if (trueAttribute == null || falseAttribute == null)
            {
                Log.Warn($"No true and/or false attribute, {subTypeElement.Value}");
                return null;
            }

            parameter.TrueValue = trueAttribute.Value;
            parameter.FalseValue = falseAttribute.Value;

            if (parameter.TrueValue == valueAttribute.Value)
            {
                parameter.Value = true;
            }

            return parameter;
        }

        /// <summary>
        /// Fills the string part first, then reads the options. A current value whose text matches
        /// no option key is logged and cleared to null. With options "on" and "off", a value of
        /// "auto" becomes null. An enum with no options clears every value, because All over an
        /// empty list is true.
        /// </summary>
        private static Parameter CreateEnumParameter(XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            var enumParameter = new EnumParameter();

            PopulateStringParameter(enumParameter, parameterElement, subTypeElement, valueAttribute);

            ExtractEnumValueList(subTypeElement, enumParameter.ValueList);

            if (enumParameter.ValueList.All(v => v.Key != enumParameter.Value))
            {
                Log.Warn($"Enum parameter has invalid selection {enumParameter.Value}");
                enumParameter.Value = null;
            }

            return enumParameter;
        }

        private static Parameter CreateHostNameParameter(XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            var hostNameParameter = new HostNameParameter();
            PopulateStringParameter(hostNameParameter, parameterElement, subTypeElement, valueAttribute);
            return hostNameParameter;
        }

        /// <summary>
        /// An unparsable value is logged and stored as null instead of dropping the parameter. Max
        /// and min are optional and become null when absent or not integers.
        /// </summary>
        private static Parameter CreateIntParameter(XElement subTypeElement, XAttribute valueAttribute)
        {
            var parameter = new IntegerParameter();

            if (int.TryParse(valueAttribute.Value, out var value))
            {
                parameter.Value = value;
            }
            else
            {
                Log.Warn($"Integer parameter has invalid value {valueAttribute.Value}");
                parameter.Value = null;
            }

            parameter.MaxValue = GetIntAttribute(subTypeElement, MaxAttribute);
            parameter.MinValue = GetIntAttribute(subTypeElement, MinAttribute);

            // Range reading runs only when at least one rangeEntry child exists;
            // ExtractIntValueRanges also ignores other children.
            if (subTypeElement.Element(RangeEntryElement) != null)
            {
                ExtractIntValueRanges(subTypeElement, parameter.ValueRanges);
            }

            return parameter;
        }

        private static Parameter CreateIpParameter(XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            var ipParameter = new IpParameter();
            PopulateStringParameter(ipParameter, parameterElement, subTypeElement, valueAttribute);
            return ipParameter;
        }

        private static Parameter CreateIpListParameter(XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            var ipListParameter = new IpListParameter();
            PopulateStringParameter(ipListParameter, parameterElement, subTypeElement, valueAttribute);
            return ipListParameter;
        }

        private static Parameter CreatePasswordParameter(XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            var passwordParameter = new PasswordParameter { Value = valueAttribute.Value };
            PopulateStringParameter(passwordParameter, parameterElement, subTypeElement, valueAttribute);
            return passwordParameter;
        }

        private static Parameter CreateStringParameter(XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            var stringParameter = new StringParameter();
            PopulateStringParameter(stringParameter, parameterElement, subTypeElement, valueAttribute);
            return stringParameter;
        }

        /// <summary>
        /// Shared by the enum, host name, IP, IP list, password, string and text area types. Value
        /// is the raw attribute text, possibly empty. MaxLength is set only when maxlen parses as
        /// an integer; a non-numeric maxlen is logged and MaxLength is left as it was.
        /// </summary>
        private static void PopulateStringParameter(StringParameter stringParameter, XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            stringParameter.Value = valueAttribute.Value;

            var maxLenAttribute = subTypeElement.Attribute(MaxLengthAttribute);
            if (maxLenAttribute != null)
            {
                if (int.TryParse(maxLenAttribute.Value, out var maxLen))
                {
                    stringParameter.MaxLength = maxLen;
                }
                else
                {
                    Log.Warn($"Failed to parse list definitions, maxlength with no value {parameterElement}");
                }
            }
        }

        private static Parameter CreateTextAreaParameter(XElement parameterElement, XElement subTypeElement, XAttribute valueAttribute)
        {
            var textAreaParameter = new TextAreaParameter();
            PopulateStringParameter(textAreaParameter, parameterElement, subTypeElement, valueAttribute);
            return textAreaParameter;
        }

        /// <summary>
        /// Keeps the raw value text and records the local name of the type element's first child as
        /// RawType, e.g. a type holding only a color element gives "color". A type element with no
        /// children leaves RawType unassigned.
        /// </summary>
        private static Parameter CreateUnknownTypeParameter(XElement typeElement, XAttribute valueAttribute)
        {
            var unknownTypeParameter = new UnknownTypeParameter { Value = valueAttribute.Value };
            if (typeElement.Elements().Any())
            {
                unknownTypeParameter.RawType = typeElement.Elements().ToArray()[0].Name.LocalName;
            }

            return unknownTypeParameter;
        }

        /// <summary>
        /// Each child element that has a value attribute becomes a pair of value and niceValue,
        /// with null when niceValue is missing. The child's element name is not checked, children
        /// without a value are skipped, and duplicates are kept in document order.
        /// </summary>
        private static void ExtractEnumValueList(XElement enumElement, IList<KeyValuePair<string, string>> valueList)
        {
            foreach (var child in enumElement.Elements())
            {
                var valueAttribute = child.Attribute(ValueAttribute);
                var niceValueAttribute = child.Attribute(NiceValueAttribute);
                if (valueAttribute != null)
                {
                    if (niceValueAttribute != null)
                    {
                        valueList.Add(new KeyValuePair<string, string>(valueAttribute.Value, niceValueAttribute.Value));
                    }
                    else
                    {
                        valueList.Add(new KeyValuePair<string, string>(valueAttribute.Value, null));
                    }
                }
            }
        }

        /// <summary>
        /// Reads each rangeEntry's value text as either a single number or a "from-to" pair and
        /// appends to valueRanges in document order. Missing, empty or unparsable entries are
        /// logged and skipped, so one bad entry does not discard the others.
        /// </summary>
        private static void ExtractIntValueRanges(XElement intElement, IList<KeyValuePair<int, int?>> valueRanges)
        {
            foreach (var child in intElement.Elements())
            {
                if (child.Name != RangeEntryElement)
                {
                    continue;
                }

                var valueAttribute = child.Attribute(ValueAttribute);
                if (string.IsNullOrEmpty(valueAttribute?.Value))
                {
                    Log.Warn($"Corrupt value range, {intElement}");
                    continue;
                }

                // "1-10" splits into two parts and becomes (1, 10). "5" gives one part and becomes
                // (5, null).
                var values = valueAttribute.Value.Split('-');
                string from;
                string to = null;
                // Any other part count falls back to parsing the whole text. "1-2-3" gives three
                // parts, the whole string fails to parse, and the entry is skipped.
                if (values.Length == 2) 
                {
                    from =  values[0];
                    to = values[1];
                }
                else
                {
                    from = valueAttribute.Value;
                }

                if (!int.TryParse(from, out var first))
                {
                    Log.Warn($"Failed to parse int value, {values[0]}");
                    continue;
                }

                // The pair's key is the lower bound and its value is the upper bound, or null for
                // a single allowed value. Bounds are not ordered, so "10-1" is stored as (10, 1).
                if (to != null)
                {
                    if (!int.TryParse(to, out var last))
                    {
                        Log.Warn($"Failed to parse int value, {values[1]}");
                        continue;
                    }

                    valueRanges.Add(new KeyValuePair<int, int?>(first, last));
                }
                else 
                {
                    valueRanges.Add(new KeyValuePair<int, int?>(first, null));
                }
            }
        }

        /// <summary>
        /// Returns null both when the attribute is absent and when it is not an integer; only the
        /// second case is logged.
        /// </summary>
        private static int? GetIntAttribute(XElement element, string attributeName)
        {
            var attribute = element.Attribute(attributeName);
            if (attribute == null)
            {
                return null;
            }

            if (int.TryParse(attribute.Value, out var value))
            {
                return value;
            }

            Log.Warn($"Failed to parse int, {attribute.Value}");
            return null;
        }

        /// <summary>
        /// Reads the element's text content, or null when there is no such element.
        /// </summary>
        private static string GetValueFromSubElement(XElement parentElement, string subElementName)
        {
            return parentElement.Element(subElementName)?.Value;
        }

        private static string GetStringAttribute(XElement element, string attributeName)
        {
            return element.Attribute(attributeName)?.Value;
        }

        /// <summary>
        /// Absent attributes read as false, and so does any text other than the exact lowercase
        /// "true".
        /// </summary>
        private static bool GetBoolAttribute(XElement element, string attributeName)
        {
            return element.Attribute(attributeName)?.Value == TrueAttributeValue;
        }

        /// <summary>
        /// Chooses between two exceptions. Text that lacks "&lt;parameterDefinitions" in any letter
        /// case counts as a device without list-definitions support and is logged only at debug
        /// level. Otherwise the parse error and the text are logged as warnings. The XML parser's
        /// exception is not attached to either result, so its details survive only in the log.
        /// </summary>
        private static BranenorProtocolException GetBranenorException(string xml, XmlException ex)
        {
            // The test is a plain substring search, so a prefixed element such as
            // "<ns:parameterDefinitions" does not count as a mention.
            if (!xml.Contains("<parameterDefinitions", StringComparison.OrdinalIgnoreCase))
            {
                Log.Debug($"Camera list definitions response: {xml}");
                return new BranenorProtocolException("The camera does not support list definitions.", null);
            }

            Log.Warn($"Failed to parse list definitions, {ex}");

            // Do not log infinitely long strings
            Log.Warn("Erroneous xml: {0}", xml.Length < 10000 ? xml : xml.Substring(0, 10000) + "..");

            return new BranenorProtocolException("Failed to parse list definitions.", null);
        }
    }
}
