namespace Telvonex.MediaStreaming.Protocols.Http;

/// <summary>
/// HTTP header fields in the order they were added; names compare without case. A repeated
/// field keeps each value (e.g. two WWW-Authenticate lines).
/// </summary>
public class HttpHeaders
{
    private readonly List<KeyValuePair<string, string>> fields = new();

    public HttpHeaders()
    {
    }

    public HttpHeaders(IEnumerable<KeyValuePair<string, string>> fields)
    {
        this.fields.AddRange(fields);
    }

    public IReadOnlyList<KeyValuePair<string, string>> Fields => fields;

    public void Add(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));

    public string? GetValue(string name) => GetValues(name).FirstOrDefault();

    public IEnumerable<string> GetValues(string name) =>
        fields.Where(f => string.Equals(f.Key, name, StringComparison.OrdinalIgnoreCase)).Select(f => f.Value);

    public void SetValue(string name, string? value)
    {
        fields.RemoveAll(f => string.Equals(f.Key, name, StringComparison.OrdinalIgnoreCase));
        if (value != null)
        {
            Add(name, value);
        }
    }

    public IReadOnlyList<KeyValuePair<string, string>> ToDictionary() => fields.ToArray();
}
