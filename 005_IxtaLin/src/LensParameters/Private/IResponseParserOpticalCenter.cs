namespace IxtaLin.LensParameters.Private
{
    /// <summary>
    /// Parses the XML reply from the optical center CGI.
    /// </summary>
    internal interface IResponseParserOpticalCenter
    {
        /// <summary>
        /// Responce from camera. GetOpticalCenter.cgi API call responce xml.
        /// </summary>
        /// <param name="response">Camera responce</param>
        /// <returns>OpticalCenter</returns>
        OpticalCenter ParseGetOpticalCenterParamsResponse(string response);
    }
}
