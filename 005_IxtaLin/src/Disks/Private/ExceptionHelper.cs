/*
 * Builds protocol exceptions from formatted messages and logs each message as a warning before
 * returning it. The throw methods delegate to the matching get overloads, so a message is logged
 * once whether the caller throws the exception or only builds it.
 */
using System;
using System.Globalization;

namespace IxtaLin.Disks.Private {
  internal class ExceptionHelper {
    public static  void ThrowProtocolException(
      string   format,
      params   object[] args
    ) {
      throw GetProtocolException(format, args);
    }

    public static  BranenorProtocolException GetProtocolException(
      string   format,
      params   object[] args
    ) {
      // Invariant culture keeps numbers in the message the same under any thread culture.
      string   message = string.Format(CultureInfo.InvariantCulture, format, args);
      Telvonex.Core.Logging.Log.Warn(message);
      // This overload has no cause, so the inner exception is null.
      return new BranenorProtocolException(message, null);
    }

    public static  BranenorProtocolException GetProtocolException(
      Exception  innerException,
      string     format,
      params     object[] args
    ) {
      string   message = string.Format(CultureInfo.InvariantCulture, format, args);
      Telvonex.Core.Logging.Log.Warn(message);
      return new BranenorProtocolException(message, innerException);
    }

    public static  void ThrowProtocolException(
      Exception  innerException,
      string     format,
      params     object[] args
    ) {
      throw GetProtocolException(innerException, format, args);
    }
  }
}
