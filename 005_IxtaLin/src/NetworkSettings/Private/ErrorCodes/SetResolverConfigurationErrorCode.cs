namespace IxtaLin.NetworkSettings.Private.ErrorCodes
{
    /// <summary>
    /// Method-specific error codes of setResolverConfiguration; no code is named by the library, the
    /// device's number is reported as sent.
    /// </summary>
    internal enum SetResolverConfigurationErrorCode
    {
    }
}
