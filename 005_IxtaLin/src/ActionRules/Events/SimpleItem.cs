/*
 * Holds the description of one item in a Message, pairing its name, display name and type with the
 * LegalValue list it may take; the constructor stores each argument as given, with no checks or
 * copies, and nothing outside can change them later.
 */
using System.Collections.Generic;

namespace IxtaLin.ActionRules.Events
{
    public class SimpleItem
    {
        public SimpleItem(SimpleItemType simpleItemType,
                          string name,
                          string niceName,
                          bool isPropertyState,
                          IList<LegalValue> legalValues)
        {
            SimpleItemType = simpleItemType;
            Name = name;
            NiceName = niceName;
            IsPropertyState = isPropertyState;
            LegalValues = legalValues;
        }
        public SimpleItemType SimpleItemType { get; private set; }

        public string Name { get; private set; }

        public string NiceName { get; private set; }

        public bool IsPropertyState { get; private set; }

        public IList<LegalValue> LegalValues { get; private set; }
    }
}
