/*
 * Callback taking a running long byte total and one int chunk count.
 */
namespace IxtaLin.Common.Net.Private
{
    internal delegate void ReadActionHandler(long totalBytesRead, int bytesRead);
}
