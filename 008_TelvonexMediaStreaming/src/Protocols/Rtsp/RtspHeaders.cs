using System.Text;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// The header fields of an RTSP message in the order they were set; names compare without
    /// case. Setting null removes a field.
    /// </summary>
    internal class RtspHeaders
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public IReadOnlyList<KeyValuePair<string, string>> Fields => fields;

        public string GetValue(string name)
        {
            var index = IndexOf(name);
            return index < 0 ? null : fields[index].Value;
        }

        public void SetValue(string name, string value)
        {
            var index = IndexOf(name);
            if (value == null)
            {
                if (index >= 0)
                {
                    fields.RemoveAt(index);
                }

                return;
            }

            if (index >= 0)
            {
                fields[index] = new KeyValuePair<string, string>(name, value);
            }
            else
            {
                fields.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        /// <summary>
        /// Adds a field; a repeated field (e.g. two WWW-Authenticate lines) joins the values with
        /// a comma, as RFC 2616 allows.
        /// </summary>
        public void Add(string name, string value)
        {
            var existing = GetValue(name);
            SetValue(name, existing == null ? value : existing + ", " + value);
        }

        public void AppendTo(StringBuilder builder)
        {
            foreach (var field in fields)
            {
                builder.Append(field.Key).Append(": ").Append(field.Value).Append(RtspMessage.LineBreak);
            }
        }

        private int IndexOf(string name) => fields.FindIndex(f => string.Equals(f.Key, name, StringComparison.OrdinalIgnoreCase));
    }
}
