/*
 * Choices of HTTP or HTTPS transport, each combined with Basic or Digest authentication.
 */
namespace IxtaLin
{
    public enum BranenorSecurityMode
    {
        HttpBasic,
        HttpDigest,
        HttpsBasic,
        HttpsDigest
    }
}
