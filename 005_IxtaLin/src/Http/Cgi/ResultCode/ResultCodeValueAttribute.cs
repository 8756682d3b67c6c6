namespace IxtaLin.Http.Cgi.ResultCode
{
    using System;

    /// <summary>
    /// The numeric result code a device sends for an error enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ResultCodeValueAttribute : Attribute
    {
        public ResultCodeValueAttribute(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
