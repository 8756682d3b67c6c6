namespace IxtaLin.TelvonexCameraAssistant.Private
{
    /// <summary>
    /// Camera assistant api
    /// </summary>
    internal static class BranenorAcaApi
    {
        /// <summary>
        /// API version declared by every ACA request.
        /// </summary>
        internal const string ApiVersion = "1.0";
        internal const string AcaPath = "aca.json"; // use .json endpoint to make branenor return results in json
    }
}
