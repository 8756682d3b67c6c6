namespace IxtaLin.ActionRules
{
    using System;

    /// <summary>
    /// A virtual input schema version the device supports, and whether it is deprecated.
    /// </summary>
    public readonly struct VirtualInputSchemaVersion
    {
        public VirtualInputSchemaVersion(Version version, bool deprecated)
        {
            this.Version = version;
            this.Deprecated = deprecated;
        }

        public Version Version { get; }

        public bool Deprecated { get; }
    }
}
