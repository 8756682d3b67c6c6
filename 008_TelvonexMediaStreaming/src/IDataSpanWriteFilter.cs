/*
 * A write filter whose items are DataSpan values; it adds no members.
 */
namespace Telvonex.MediaStreaming;

public interface IDataSpanWriteFilter : IWriteFilter<DataSpan>
{
}
