/*
 * Declares a serializable exception whose params constructors join interpolated-string pieces into
 * one message, with a protected constructor so formatters can rebuild an instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace Telvonex.MediaStreaming.Serialization
{
    [Serializable]
    public class ByteSerializationException : MediaException
    {
        public ByteSerializationException() { }

        public ByteSerializationException(params FormattableString[] formattableStrings)
            : base(Concatenate(formattableStrings))
        {
        }

        public ByteSerializationException(System.Exception inner, params FormattableString[] formattableStrings)
            : base(Concatenate(formattableStrings), inner)
        {
        }

        protected ByteSerializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private static string Concatenate(IEnumerable<FormattableString> formattableStrings)
        {
            var logMessageBuilder = new StringBuilder();

            foreach (FormattableString formattableString in formattableStrings)
            {
                // Each piece is rendered with the invariant culture, so $"{1.5}" yields "1.5"
                // under any current culture; Append returns the same builder, so discarding its
                // result loses nothing.
                _ = logMessageBuilder.Append(formattableString.ToString(CultureInfo.InvariantCulture));
            }

            return logMessageBuilder.ToString();
        }
    }
}
