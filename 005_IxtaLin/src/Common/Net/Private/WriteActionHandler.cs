/*
 * Same shape as the read handler: a long running total and an int chunk count.
 */
namespace IxtaLin.Common.Net.Private
{
    internal delegate void WriteActionHandler(long totalBytesRead, int bytesRead);
}
