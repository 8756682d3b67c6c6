/*
 * Exception for EBML read and write failures. Its message constructors take interpolated strings
 * as FormattableString and join them with invariant culture, so numbers in messages do not depend
 * on the current culture; the protected constructor supports runtime serialization of the
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Telvonex.MediaStreaming.Containers.Ebml
{
    [Serializable]
    public class EbmlSerializationException : MediaException
    {
        public EbmlSerializationException()
        {
        }

        public EbmlSerializationException(params FormattableString[] formattableStrings) :
            base(Concatenate(formattableStrings))
        {
        }

        public EbmlSerializationException(Exception inner, params FormattableString[] formattableStrings) :
            base(Concatenate(formattableStrings), inner)
        {
        }

        protected EbmlSerializationException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        private static string Concatenate(IEnumerable<FormattableString> formattableStrings)
        {
            StringBuilder message = new StringBuilder();

            // Parts are joined with no separator, so each must carry its own spacing.
            foreach (var formattableString in formattableStrings)
                message.Append(formattableString.ToString(CultureInfo.InvariantCulture));

            return message.ToString();
        }
    }
}
