namespace Telvonex.MediaStreaming.HttpConnections
{
    using Telvonex.MediaStreaming.DataStreaming;
    using Telvonex.MediaStreaming.Protocols.Http;

    /// <summary>
    /// An Http response that facilitates continuous reading from the read channel.
    /// </summary>
    public class ContinuousReadResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContinuousReadResponse"/> class.
        /// </summary>
        /// <param name="httpResponse">The http response.</param>
        /// <param name="readChannel">The read channel.</param>
        public ContinuousReadResponse(HttpResponse httpResponse, IReadChannel readChannel)
        {
            // The response headers and the channel that carries the body are kept together, so the
            // caller can go on reading after the headers have been parsed.
            this.HttpResponse = httpResponse;
            this.ReadChannel = readChannel;
        }

        /// <summary>
        /// Gets the HTTP response.
        /// </summary>
        public HttpResponse HttpResponse { get; private set; }

        /// <summary>
        /// Gets the read buffer stream.
        /// </summary>
        public IReadChannel ReadChannel { get; private set; }
    }
}
