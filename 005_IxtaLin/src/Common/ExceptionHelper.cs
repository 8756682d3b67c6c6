/*
 * Builds BranenorProtocolException instances from a composite format string, optionally wrapping
 * an inner exception. Each Get method formats the message with the invariant culture and logs it
 * as a warning before returning the exception. Each Throw method throws what its Get counterpart
 * builds, so the warning is logged once per exception.
 */
namespace IxtaLin.Common
{
    using System;
    using System.Globalization;
    using Telvonex.Core.Logging;

    internal static class ExceptionHelper
    {
        public static void ThrowProtocolException(string format, params object[] args)
        {
            throw GetProtocolException(format, args);
        }

        public static BranenorProtocolException GetProtocolException(string format, params object[] args)
        {
            // The invariant culture keeps messages stable across machines: format "value {0}" with
            // 1.5 gives "value 1.5", never "value 1,5".
            var message = string.Format(CultureInfo.InvariantCulture, format, args);
            Log.Warn(message);
            return new BranenorProtocolException(message);
        }

        public static void ThrowProtocolException(Exception innerException, string format, params object[] args)
        {
            throw GetProtocolException(innerException, format, args);
        }

        public static BranenorProtocolException GetProtocolException(Exception innerException, string format, params object[] args)
        {
            var message = string.Format(CultureInfo.InvariantCulture, format, args);
            Log.Warn(message);
            return new BranenorProtocolException(message, innerException);
        }
    }
}
