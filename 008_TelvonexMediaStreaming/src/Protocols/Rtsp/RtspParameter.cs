namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// One "name: value" line of a GET_PARAMETER response body.
    /// </summary>
    public class RtspParameter
    {
        public RtspParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        /// <summary>
        /// The parameter of the given name in the body, or null when the body has none.
        /// </summary>
        public static RtspParameter Parse(string name, string body)
        {
            foreach (var line in (body ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return new RtspParameter(name, line.Substring(colon + 1).Trim());
                }
            }

            return null;
        }
    }
}
