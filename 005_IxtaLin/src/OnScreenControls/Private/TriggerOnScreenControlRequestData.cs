using System.Collections.Specialized;

namespace IxtaLin.OnScreenControls.Private
{
    /// <summary>
    /// A trigger request of an on-screen control: the CGI path and its parameters.
    /// </summary>
    internal class TriggerOnScreenControlRequestData
    {
        public string CgiPath { get; set; }

        public NameValueCollection Parameters { get; set; }
    }
}
