/*
 * Describes the content of an event message as three lists of SimpleItem (source, key and data)
 * plus a property flag; the constructor stores each list as passed, with no copying or null
 * checks.
 */
using System.Collections.Generic;

namespace IxtaLin.ActionRules.Events
{
    public class Message
    {
        public Message(bool isProperty,
                       IList<SimpleItem> source,
                       IList<SimpleItem> key,
                       IList<SimpleItem> data)
        {
            IsProperty = isProperty;
            Source = source;
            Key = key;
            Data = data;
        }
        public bool IsProperty { get; private set; }

        public IList<SimpleItem> Source { get; private set; }

        public IList<SimpleItem> Key { get; private set; }

        public IList<SimpleItem> Data { get; private set; }
    }
}
