using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    /// <summary>
    ///     Settings for credentials in the system.
    /// </summary>
    [Serializable]
    public class AivCredentials
    {
        /// <summary>
        /// Credentials are serialized as plain attributes alongside the rest of the request.
        /// </summary>
        [XmlAttribute("userName")] public string UserName { get; set; }

        [XmlAttribute("password")] public string Password { get; set; }
    }
}
