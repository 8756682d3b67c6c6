/*
 * Declares parsing of PoE responses. The set-mode method returns nothing and only verifies the
 * response.
 */
using System.Collections.Generic;

namespace IxtaLin.Nvr.Poe.Private
{
    internal interface IPoeResponseParser
    {
        IEnumerable<PortStatus> ParseGetPoePortStatusResponse(string response);
        bool ParseGetPortModeResponse(string response);
        void VerifySetPortModeResponse(string response);
    }
}
