/*
 * Recipient template ids, one for each ProtocolType member except Unknown, all sharing one prefix
 * and differing only in the final segment.
 */
namespace IxtaLin.ActionRules.Private.Api.RecipientConfiguration;

static class RecipientTemplateIdApi
{
    public const string Ftp = "com.telvonex.recipient.ftp";
    public const string Http = "com.telvonex.recipient.http";
    public const string Https = "com.telvonex.recipient.https";
    public const string Smtp = "com.telvonex.recipient.smtp";
    public const string Tcp = "com.telvonex.recipient.tcp";
    public const string NetworkShare = "com.telvonex.recipient.networkshare";
}
