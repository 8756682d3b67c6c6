/*
 * Unknown comes first, so it is the default value of 0.
 */
namespace IxtaLin.ActionRules.Recipients;

public enum ProtocolType
{
    Unknown,
    Http,
    Https,
    Ftp,
    Smtp,
    Tcp,
    NetworkShare
}
