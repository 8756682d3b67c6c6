namespace IxtaLin.TelvonexCameraAssistant
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Aca information.
    /// </summary>
    [DataContract]
    public class AcaInfo
    {
        /// <summary>
        /// Identifies that version is not supported.
        /// </summary>
        private const string NotSupportedVersion = "NOT_SUPPORTED";

        /// <summary>Initializes a new instance of the <see cref="AcaInfo"/> class.</summary>
        /// <param name="version">
        /// The version.
        /// </param>
        public AcaInfo(string version)
        {
            // Any version string, including null, counts as supported unless it equals the
            // not-supported marker.
            this.Version = version;
        }

        /// <summary>
        /// Gets Version.
        /// </summary>
        [DataMember]
        public string Version { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the version is supported.
        /// </summary>
        public bool Supported => this.Version != NotSupportedVersion;

        /// <summary>
        /// Gets an AcaInfo with Version internal not supported.
        /// </summary>
        public static AcaInfo NotSupported { get; } = new AcaInfo(NotSupportedVersion);
    }
}
