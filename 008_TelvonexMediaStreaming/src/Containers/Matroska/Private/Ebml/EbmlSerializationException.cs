/*
 * Declares an exception whose message is assembled from interpolated-string pieces: the params
 * constructors hand their pieces to Concatenate, and the protected constructor lets a
 * serialization formatter rebuild an instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    [Serializable]
    public class EbmlSerializationException : MediaException
    {
        public EbmlSerializationException() { }

        public EbmlSerializationException(params FormattableString[] formattableStrings)
            : base(Concatenate(formattableStrings))
        {
        }

        public EbmlSerializationException(System.Exception inner, params FormattableString[] formattableStrings)
            : base(Concatenate(formattableStrings), inner)
        {
        }

        protected EbmlSerializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Renders each piece with the invariant culture and joins them with no separator, so
        /// $"Element {id} " and $"at {pos}" with id 5 and pos 12 give "Element 5 at 12"; passing no
        /// pieces gives an empty message.
        /// </summary>
        private static string Concatenate(IEnumerable<FormattableString> formattableStrings)
        {
            var logMessageBuilder = new StringBuilder();

            foreach (FormattableString formattableString in formattableStrings)
            {
                logMessageBuilder.Append(formattableString.ToString(CultureInfo.InvariantCulture));
            }

            return logMessageBuilder.ToString();
        }
    }
}
