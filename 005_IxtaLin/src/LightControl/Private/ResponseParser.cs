/*
 * Decides from the check response whether the light is on, reading only the response's first line.
 */
using System.Globalization;
using System.Linq;

namespace IxtaLin.LightControl.Private
{
    internal class ResponseParser : IResponseParser
    {
        private const int OffLightLevel = 0;
        private const char EndOfLine = '\n';
        private const char ParameterValueSeparator = '=';

        public bool ParseIsLightOn(string checkResponse)
        {
            if(string.IsNullOrWhiteSpace(checkResponse))
            {
                throw new BranenorProtocolException("Cannot parse empty check response.");
            }

            // The first line must split on '=' into exactly two parts. "1=50" gives true and "1=0"
            // gives false, while "1=2=3" or a line without '=' throws.
            string[] responseLines = checkResponse.Split(EndOfLine);

            if(responseLines.Any())
            {
                string[] lineSplitted = responseLines.First().Split(ParameterValueSeparator);

                if(lineSplitted.Length == 2)
                {
                    return lineSplitted[1] != OffLightLevel.ToString(CultureInfo.InvariantCulture);
                }
            }

            throw new BranenorProtocolException($"Could not parse check response: {checkResponse}");
        }
    }
}
