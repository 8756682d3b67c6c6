/*
 * String forms of one and zero for recipient parameter values.
 */
namespace IxtaLin.ActionRules.Private.Api.RecipientConfiguration;
static class RecipientValueApi
{
    public const string One = "1";
    public const string Zero = "0";
}
