/*
 * Builds a CGI request Uri from address, port, security mode, path and optional parameters, and
 * formats a parameter collection as a string.
 */
using System;
using System.Collections.Specialized;
using System.Net.Sockets;

namespace IxtaLin.Cgi
{
    internal interface ICgiUrlBuilder
    {
        Uri CreateUri(string address, int port, BranenorSecurityMode securityMode, string cgiPath, NameValueCollection parameters = null);

        string ToCgiParameterString(NameValueCollection parameters);
    }
}
