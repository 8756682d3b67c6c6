/*
 * Holds the ApiVersion, Context and Method strings used as a ToggleStateDefinition's Body, set
 * once at construction and read-only after.
 */
namespace IxtaLin.OnScreenControls
{
    public class ToggleStateDefinitionBody
    {
        public ToggleStateDefinitionBody(string apiVersion, string context, string method)
        {
            ApiVersion = apiVersion;
            Context = context;
            Method = method;
        }

        public string ApiVersion { get; }

        public string Context { get; }

        public string Method { get; }
    }
}
