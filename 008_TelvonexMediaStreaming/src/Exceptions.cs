/*
 * Declares the serializable MediaException subclasses for contact, end-of-media, server,
 * missing-data and unauthorized-access failures. Most offer message and inner-exception
 * constructors plus a protected constructor for serialization formatters. ContactException and
 * NoContactException also accept composite format strings, and EndOfMediaException builds its
 * message from interpolated-string pieces. MediaServerException alone carries extra state, a
 * status code that GetObjectData writes and the serialization constructor reads back under the
 * same key. NoContactException derives from ContactException, so a handler for ContactException
 * also receives it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace Telvonex.MediaStreaming
{
    [Serializable]
    public class ContactException : MediaException
    {
        public ContactException() { }

        public ContactException(string message)
            : base(message)
        {
        }

        public ContactException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Formats with the invariant culture; a single string argument binds to the message
        /// overload, so text passed without extra arguments is never run through string.Format.
        /// </summary>
        public ContactException(string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }

        public ContactException(Exception innerException, string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args), innerException)
        {
        }

        /// <summary>
        /// Restores the base exception state when a formatter deserializes an instance;
        /// ContactException adds no fields of its own.
        /// </summary>
        protected ContactException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class EndOfMediaException : MediaException
    {
        public EndOfMediaException() { }

        public EndOfMediaException(params FormattableString[] formattableStrings)
            : base(Concatenate(formattableStrings))
        {
        }

        public EndOfMediaException(Exception inner, params FormattableString[] formattableStrings)
            : base(Concatenate(formattableStrings), inner)
        {
        }

        protected EndOfMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Renders each interpolated piece with the invariant culture and appends it directly, so
        /// $"at {pos}" followed by $" of {len}" with pos 3 and len 10 gives "at 3 of 10".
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

    [Serializable]
    public class MediaServerException : MediaException
    {
        /// <summary>
        /// Stays 0 when the chosen constructor takes no status code.
        /// </summary>
        private readonly int statusCode;

        public MediaServerException() { }

        /// <summary>
        /// Builds the message with the current culture, so 404 gives "Response code: 404.", and
        /// also stores the code for StatusCode.
        /// </summary>
        public MediaServerException(int statusCode)
            : base(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Response code: {0}.", statusCode))
        {
            this.statusCode = statusCode;
        }

        public MediaServerException(string message)
            : base(message)
        {
        }

        public MediaServerException(string message, int statusCode)
            : base(message)
        {
            this.statusCode = statusCode;
        }

        public MediaServerException(string message, int statusCode, System.Exception innerException)
            : base(message, innerException)
        {
            this.statusCode = statusCode;
        }

        public MediaServerException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        protected MediaServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key that GetObjectData adds; GetInt32 throws SerializationException if the
            // key is absent, so the two names must stay identical.
            statusCode = info.GetInt32("StatusCode");
        }

        public int StatusCode
        {
            get { return statusCode; }
        }

        /// <summary>
        /// Callers need the serialization-formatter permission; the base call stores the standard
        /// exception fields before the status code is appended.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("StatusCode", statusCode);
        }
    }

    [Serializable]
    public class MissingMediaDataException : MediaException
    {
        public MissingMediaDataException() { }

        public MissingMediaDataException(string message)
            : base(message)
        {
        }

        public MissingMediaDataException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        protected MissingMediaDataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class NoContactException : ContactException
    {
        public NoContactException() { }

        public NoContactException(string message)
            : base(message)
        {
        }

        public NoContactException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Formats here and passes the finished text to the ContactException message constructor,
        /// so the text is not formatted a second time and braces produced by args stay literal.
        /// </summary>
        public NoContactException(string message, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, message, args))
        {
        }

        public NoContactException(Exception innerException, string message, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, message, args), innerException)
        {
        }

        protected NoContactException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class UnauthorizedMediaAccessException : MediaException
    {
        public UnauthorizedMediaAccessException() { }

        public UnauthorizedMediaAccessException(string message)
            : base(message)
        {
        }

        public UnauthorizedMediaAccessException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        protected UnauthorizedMediaAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
