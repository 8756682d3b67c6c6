using System;
using JetBrains.Annotations;

namespace IxtaLin.DateAndTime.Private
{
    /// <summary>
    /// Converts the date.cgi XML response body into a DateTime; the input must not be null.
    /// </summary>
    internal interface IResponseParser
    {
        /// <summary>
        /// Parses XML-response into DateTime-object
        /// </summary>
        /// <param name="dateTime">The DateTime to parse</param>
        DateTime ParseGetDateAndTimeCommand([NotNull] string dateTime);
    }
}
