/*
 * Names the parameter keys of recipient configurations. The class has no access modifier, so it is
 * internal to the assembly.
 */
namespace IxtaLin.ActionRules.Private.Api.RecipientConfiguration;
static class RecipientParameterApi
{
    public const string Host = "host";
    public const string Port = "port";
    /// <summary>
    /// Several constant names differ from their keys: UserName is sent as login, MailAddress as
    /// address and IsPassive as passive. Search by value when matching device data.
    /// </summary>
    public const string UserName = "login";
    public const string Password = "password";
    public const string ProxyHost = "proxy_host";
    public const string ProxyPort = "proxy_port";
    public const string ProxyUserName = "proxy_login";
    public const string ProxyPassword = "proxy_password";
    public const string UploadPath = "upload_path";
    public const string UploadUrl = "upload_url";
    public const string IsPassive = "passive";
    public const string IsTemporary = "temporary";
    public const string IsAcceptingSelfSignedCertificate = "accept_self_signed";
    public const string MailAddress = "address";
    public const string QualityOfService = "qos";
    public const string ShareId = "share_id";
}
