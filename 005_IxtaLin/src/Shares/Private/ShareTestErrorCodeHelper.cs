/*
 * Maps a numeric share test error code to a test result. Any code not listed, including zero and
 * negative values, gives UndefinedError.
 */
namespace IxtaLin.Shares.Private
{
    internal static class ShareTestErrorCodeHelper
    {
        public static NetworkShareTestResult GetErrorFromErrorCode(int errorCode)
        {
            switch (errorCode)
            {
                // Both 700 and 720 map to NoHost, so the returned result cannot tell those two
                // codes apart.
                case 700:
                    return NetworkShareTestResult.NoHost;
                case 710:
                    return NetworkShareTestResult.UnableToMount;
                case 720:
                    return NetworkShareTestResult.NoHost;
                case 730:
                    return NetworkShareTestResult.TooManyTestsStarted;
                case 740:
                    return NetworkShareTestResult.UnableToWrite;
                case 750:
                    return NetworkShareTestResult.UnableToRead;
                case 760:
                    return NetworkShareTestResult.UnableToConnect;
                default:
                    return NetworkShareTestResult.UndefinedError;
            }
        }
    }
}
