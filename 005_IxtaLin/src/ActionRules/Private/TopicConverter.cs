/*
 * Turns the XML topic tree from the device's event service into Topic objects. ParseTopic works
 * through the tree recursively. It hands each aev:MessageInstance child to ParseMessage, which
 * reads the source, key and data groups through ParseSimpleItems and ParseMessageValues.
 * Namespaces flow downward, and a root element without a recognised prefix makes the whole call
 * throw. Comparisons made through the private Equals helper ignore case.
 */
namespace IxtaLin.ActionRules.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Telvonex.Core.Logging;
    using IxtaLin.ActionRules.Events;
    using Namespace = IxtaLin.ActionRules.Events.Namespace;

    internal static class TopicConverter
    {
        public static IList<Topic> ToTopics(IEnumerable<XmlElement> xmlTree)
        {
            if (xmlTree == null)
            {
                return new List<Topic>();
            }

            // Roots start with Namespace.Unknown, so each root needs a tns1 or tnsaxis prefix.
            // Topics that ParseTopic drops come back as null and are filtered out here.
            return xmlTree.Select(node => ParseTopic(node, Namespace.Unknown)).Where(topic => topic != null).ToList();
        }

        /// <summary>
        /// Every element child that is not a MessageInstance is parsed as a subtopic, which
        /// inherits this topic's namespace when it has no known prefix of its own.
        /// </summary>
        private static Topic ParseTopic(XmlNode topic, Namespace parentNamespace)
        {
            var niceNameAttribute = topic.Attributes.GetNamedItem("aev:NiceName");
            var isTopicExplicitXmlAttribute = topic.Attributes.GetNamedItem("wstop:topic");
            var topicNamespace = DecideNamespace(topic.Prefix, parentNamespace);
            // The display name falls back to the element's local name when there is no
            // aev:NiceName attribute.
            var niceName = niceNameAttribute == null ? topic.LocalName : niceNameAttribute.InnerText;
            Message message = null;
            // Only a wstop:topic value of "true", in any case, marks the topic explicit; any other
            // value or a missing attribute means not explicit.
            var isTopicExplicit = isTopicExplicitXmlAttribute != null && Equals(isTopicExplicitXmlAttribute.InnerText, "true");
            var children = new List<Topic>();

            foreach (XmlNode child in topic.ChildNodes)
            {
                // Skips text, whitespace and comment nodes, so that only elements become subtopics
                // or messages.
                if (child.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                if (IsTopicNode(child))
                {
                    var childTopic = ParseTopic(child, topicNamespace);
                    if (childTopic != null)
                    {
                        children.Add(childTopic);
                    }
                }

                else
                {
                    // If there are several MessageInstance children, each one overwrites the
                    // previous one and the last one wins.
                    message = ParseMessage(child);
                }
            }

            // An explicit topic must carry a message. Without one it is logged and returned as
            // null, so the parent omits it together with all its subtopics.
            if (isTopicExplicit && message == null)
            {
                Log.Warn("Topic {0} has topic=true but contains no content.", topic.LocalName);
                return null;
            }

            return new Topic(topicNamespace, topic.LocalName, niceName, message, isTopicExplicit, children);
        }

        private static Message ParseMessage(XmlNode node)
        {
            IList<SimpleItem> sourceItems = new List<SimpleItem>();
            IList<SimpleItem> keyItems = new List<SimpleItem>();
            IList<SimpleItem> dataItems = new List<SimpleItem>();

            // Every child node is examined, text nodes included. Anything other than the three
            // group names, which are matched case-sensitively, is logged and ignored. A repeated
            // group replaces the items from the earlier one.
            foreach (XmlNode messageInstanceItems in node.ChildNodes)
            {
                switch (messageInstanceItems.Name)
                {
                    case "aev:SourceInstance":
                        sourceItems = ParseSimpleItems(messageInstanceItems).ToList();
                        break;
                    case "aev:KeyInstance":
                        keyItems = ParseSimpleItems(messageInstanceItems).ToList();
                        break;
                    case "aev:DataInstance":
                        dataItems = ParseSimpleItems(messageInstanceItems).ToList();
                        break;
                    default:
                        Log.Warn("Detected unknown node {0} in the message node.", messageInstanceItems.Name);
                        break;
                }
            }

            return new Message(IsProperty(node), sourceItems, keyItems, dataItems);
        }

        private static IEnumerable<SimpleItem> ParseSimpleItems(XmlNode simpleItemGroup)
        {
            foreach (XmlNode simpleItem in simpleItemGroup.ChildNodes)
            {
                if (simpleItem.Name != "aev:SimpleItemInstance")
                {
                    continue;
                }

                var userStringAttribute = simpleItem.Attributes.GetNamedItem("aev:NiceName");
                var isReadOnlyAttribute = simpleItem.Attributes.GetNamedItem("isPropertyState");
                var typeAttribute = simpleItem.Attributes.GetNamedItem("Type");
                var nameAttribute = simpleItem.Attributes.GetNamedItem("Name");

                // Type and Name are both required. An item missing either one is logged and left
                // out, and the rest of the message is still parsed.
                if (typeAttribute == null || nameAttribute == null)
                {
                    Log.Warn("SimpleItem {0} did not contain name or type and is ignored", simpleItem.OuterXml);
                    continue;
                }

                var type = ToSimpleItemType(typeAttribute.Value);
                var name = nameAttribute.Value;
                var userString = userStringAttribute == null ? name : userStringAttribute.InnerText;
                // The isPropertyState attribute drives the read-only flag; only "true", in any
                // case, sets it.
                var isReadOnly = isReadOnlyAttribute != null && Equals(isReadOnlyAttribute.Value, "true");
                var validValues = ParseMessageValues(simpleItem).ToList();

                yield return new SimpleItem(type, name, userString, isReadOnly, validValues);
            }
        }

        private static IEnumerable<LegalValue> ParseMessageValues(XmlNode simpleItemNode)
        {
            // Each aev:Value child becomes one legal value; any other child is logged and skipped.
            foreach (XmlNode node in simpleItemNode.ChildNodes)
            {
                if (node.Name != "aev:Value")
                {
                    Log.Warn("Expected value node in SimpleItem {0} but found {1} instead.", simpleItemNode.Name, node.Name);
                    continue;
                }

                var userString = node.Attributes.GetNamedItem("aev:UserString");
                var niceName = node.Attributes.GetNamedItem("aev:NiceName");

                // The label prefers aev:UserString, then aev:NiceName, then the value text itself.
                // For example, <aev:Value aev:NiceName="Low">1</aev:Value> gives the label Low
                // with the value 1.
                if (userString != null)
                {
                    yield return new LegalValue(userString.InnerText, node.InnerText);
                }

                else if (niceName != null)
                {
                    yield return new LegalValue(niceName.InnerText, node.InnerText);
                }

                else
                {
                    yield return new LegalValue(node.InnerText, node.InnerText);
                }
            }
        }

        private static bool IsTopicNode(XmlNode node)
        {
            // Any node not named aev:MessageInstance, compared ignoring case, is treated as a
            // nested topic.
            return !Equals(node.Name, "aev:MessageInstance");
        }

        private static bool IsProperty(XmlNode node)
        {
            var isPropertyNode = node.Attributes.GetNamedItem("aev:isProperty");
            return isPropertyNode != null && Equals(isPropertyNode.Value, "true");
        }

        private static SimpleItemType ToSimpleItemType(string type)
        {
            // Unrecognised type strings fall back to String; for example, xsd:double maps to
            // SimpleItemType.String.
            if (Equals(type, "xsd:int"))
            {
                return SimpleItemType.Integer;
            }

            if (Equals(type, "xsd:boolean"))
            {
                return SimpleItemType.Boolean;
            }

            return SimpleItemType.String;
        }

        private static Namespace DecideNamespace(string prefix, Namespace parentNamespace)
        {
            // A node's own prefix wins over its parent's namespace. For example, a tns1 element
            // under a tnsaxis parent is Onvif, while an element with any other prefix under that
            // parent inherits Telvonex.
            if (Equals(prefix, "tns1"))
            {
                return Namespace.Onvif;
            }

            if (Equals(prefix, "tnsaxis"))
            {
                return Namespace.Telvonex;
            }

            if (parentNamespace != Namespace.Unknown)
            {
                return parentNamespace;
            }

            // Reached only when neither the prefix nor any ancestor settled a namespace, which
            // means a root element without a known prefix.
            Log.Error("Failed namespace: {0}", prefix);
            throw new BranenorProtocolException("Failed to parse event namespace");
        }

        private static bool Equals(string first, string second)
        {
            return first.Equals(second, StringComparison.OrdinalIgnoreCase);
        }
    }
}
