namespace IxtaLin.ActionRules.Events
{
    /// <summary>
    /// Represents a legal value for a specific input- or output parameter.
    /// Used in <see cref="SimpleItem" />.
    /// </summary>
    public class LegalValue
    {
        /// <summary>
        /// NiceName is the display label, and Value is the value actually sent.
        /// </summary>
        public LegalValue(string niceName, string value)
        {
            NiceName = niceName;
            Value = value;
        }
        public string Value { get; private set; }

        public string NiceName { get; private set; }
    }
}
