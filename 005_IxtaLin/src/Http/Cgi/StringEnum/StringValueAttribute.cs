namespace IxtaLin.Http.Cgi.StringEnum
{
    using System;

    /// <summary>
    /// The text a device sends for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
