namespace IxtaLin.LightControl.Private
{
    /// <summary>
    /// Reads the on or off state from the check call's reply.
    /// </summary>
    internal interface IResponseParser
    {
        /// <summary>
        /// Parse response from light control check API command
        /// </summary>
        /// <param name="checkResponse"></param>
        /// <returns>bool</returns>
        bool ParseIsLightOn(string checkResponse);
    }
}
