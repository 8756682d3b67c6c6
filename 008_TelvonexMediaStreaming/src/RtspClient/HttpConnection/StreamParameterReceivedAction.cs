/*
 * Callback that receives the name and value of a stream parameter.
 */
namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

public delegate void StreamParameterReceivedAction(string name, string value);
