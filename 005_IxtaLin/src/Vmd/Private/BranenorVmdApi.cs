namespace IxtaLin.Vmd.Private;

/// <summary>
/// Holds the constants of the VMD interface.
/// </summary>
internal class BranenorVmdApi
{
    /// <summary>
    /// Relative URL for VMD4
    /// </summary>
    internal const string VmdCgiPath = "/local/vmd/control.cgi";

    /// <summary>
    /// Current supported VMD API version (constant expected by BRANENOR API).
    /// </summary>
    internal const string VmdApiVersion = "1.0";

    /// <summary>
    /// VMD method to set configuration
    /// </summary>
    internal const string SetConfigurationMethod = "setConfiguration";

    /// <summary>
    /// VMD method to get configuration
    /// </summary>
    internal const string GetConfigurationMethod = "getConfiguration";

    /// <summary>
    /// VMD method to start visual confirmation of a VMD4 profile
    /// </summary>
    internal const string StartVisualConfirmationMethod = "startVisualConfirmation";

    /// <summary>
    /// VMD method to stop visual confirmation
    /// </summary>
    internal const string StopVisualConfirmationMethod = "stopVisualConfirmation";

    /// <summary>
    /// Relative URL for VMD_LITE
    /// </summary>
    internal const string VmdLiteCgipath = "/telvonex-cgi/vmdlite/control.cgi";
}
