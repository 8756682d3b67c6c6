/*
 * Holds the external IP device CGI paths, the request parameter names and the literal values sent
 * for flags, certificate validation and streaming protocol.
 */
namespace IxtaLin.Nvr.ExternalDevice.Private;

internal static class ExternalDeviceApiConstants
{
    #region CGI URL's

    /// <summary>
    /// Unlike the NVR paths in the other constants classes, these paths start with a slash.
    /// </summary>
    public const string CreateDeviceCgiPath = "/telvonex-cgi/externalipdeviceinfo/create.cgi";
    public const string UpdateDeviceCgiPath = "/telvonex-cgi/externalipdeviceinfo/update.cgi";
    public const string DeleteDeviceCgiPath = "/telvonex-cgi/externalipdeviceinfo/delete.cgi";
    public const string ListDeviceCgiPath = "/telvonex-cgi/externalipdeviceinfo/list.cgi";
    public const string SetEventsDeviceCgiPath = "/telvonex-cgi/externalipdeviceinfo/seteventsenabled.cgi";
    public const string GetEventsDeviceCgiPath = "/telvonex-cgi/externalipdeviceinfo/geteventsenabled.cgi";
    public const string GetCACertificateCgiPath = "/telvonex-cgi/externalipdeviceinfo/getcacertificates.cgi";
    public const string SetCACertificateCgiPath = "/telvonex-cgi/externalipdeviceinfo/setcacertificates.cgi";

    #endregion

    #region Parameter Names

    public const string IdParameterName = "id";
    public const string SerialNumberParameterName = "serialnumber";
    public const string DescriptionParameterName = "description";
    public const string UserNameParameterName = "username";
    public const string PasswordParameterName = "password";
    public const string AddressParameterName = "address";
    /// <summary>
    /// The events flag goes out under the plain name enabled.
    /// </summary>
    public const string ChangeEventParameterName = "enabled";

    #endregion

    #region Certificate Values

    /// <summary>
    /// The flag values are upper case YES and NO, whereas the validation values below are lower
    /// case.
    /// </summary>
    public const string Enabled = "YES";
    public const string Disabled = "NO";
    /// <summary>
    /// These three match CertificateValidation's Off, Limited and Standard; its NotSupported member
    /// has no string here.
    /// </summary>
    public const string Off = "off";
    public const string Standard = "standard";
    public const string Limited = "limited";

    #endregion

    #region Protocol Values

    /// <summary>
    /// There is one string for each RtpProtocol member except NotSupported.
    /// </summary>
    public const string Rtspt = "rtspt";
    public const string Rtsph = "rtsph";
    public const string Rtspsh = "rtspsh";

    #endregion

    #region New Paramters

    public const string ProtocolParameterName = "protocol";
    public const string CertificateValidationParameterName = "certvalidation";
    public const string PortParameterName = "port";
    /// <summary>
    /// Parameter name for a list of certificate ids.
    /// </summary>
    public const string CertIdParameterName = "certids";

    #endregion
}
