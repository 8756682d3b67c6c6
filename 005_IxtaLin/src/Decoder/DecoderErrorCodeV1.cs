/*
 * Version 1 decoder error codes with 0 as Unknown; 100 to 202 configuration and request, 210s view
 * and pane, 400s connection and authentication, 500 stream id.
 */
namespace IxtaLin.Decoder
{
    public enum DecoderErrorCodeV1
    {
        Unknown = 0,
        ConfigurationChanged = 100,
        InternalError = 200,
        UnsupportedApiVersion = 201,
        InvalidJson = 202,
        IllegalViewId = 210,
        IllegalPaneId = 211,
        PaneOutOfBound = 212,
        FailedToConnect = 400,
        NotAuthenticated = 401,
        OutOfResources = 402,
        UnsupportedProtocol = 403,
        IllegalStreamId = 500
    }
}
