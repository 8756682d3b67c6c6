/*
 * Declares how a CGI request URI is built from address, port, security mode, path and optional
 * parameters, and how parameters become text.
 */
namespace IxtaLin.Cgi.Private
{
    using System;
    using System.Collections.Specialized;

    internal interface ICgiUrlBuilder
    {
        Uri CreateUri(
            String address, Int32 port, BranenorSecurityMode securityMode, String cgiPath, NameValueCollection parameters = null);

        String ToCgiParameterString(NameValueCollection parameters);
    }
}
