namespace IxtaLin.LensParameters.Private
{
    /// <summary>
    /// Parses the XML reply from the radial distortion CGI.
    /// </summary>
    internal interface IResponseParserRadialDistortion
    {
        /// <summary>
        /// Responce from camera. GetRadialDistortion.cgi API call responce xml.
        /// </summary>
        /// <param name="response">Camera responce</param>
        /// <returns>RadialDIstortion</returns>
        RadialDistortion ParseGetRadialDistortionParamsResponse(string response);
    }
}
